/*
 * Asks a running Word, Excel or PowerPoint instance, fetched by its ProgID through
 * Marshal2.GetActiveObject, whether one of its windows shows the given file. Word and Excel match
 * a window by its handle, and PowerPoint by finding the window caption inside the given title;
 * each method then compares the file's full path to document, ignoring case. Each method returns
 * OK on the first match and Fail after scanning every window without one. It returns Unknown when
 * no instance comes back or when any call throws, and it logs the exception. The finally block
 * releases the application object on every path, including the early returns.
 */
using System;
using System.Runtime.InteropServices;
using DorreTia;
using Excel = Microsoft.Office.Interop.Excel;
using PowerPoint = Microsoft.Office.Interop.PowerPoint;
using Word = Microsoft.Office.Interop.Word;

namespace DDMextension.EasyArrange;

public class OfficeUtil
{
	public enum Result
	{
		Unknown,
		OK,
		Fail
	}

	public static Result matchWordWindow(IntPtr hWnd, string document)
	{
		Word.Application application = (Word.Application)Marshal2.GetActiveObject("Word.Application");
		try
		{
			if (application == null)
			{
				return Result.Unknown;
			}
			Word.Windows windows = application.Windows;
			foreach (Word.Window item in windows)
			{
				if (item.Hwnd == hWnd.ToInt32())
				{
					// Windows with no document or path are skipped. A null document argument
					// throws in Equals and ends as Unknown through the catch.
					if (item.Document == null || item.Document.FullName == null)
					{
						continue;
					}
					if (document.Equals(item.Document.FullName, StringComparison.OrdinalIgnoreCase))
					{
						return Result.OK;
					}
				}
			}
		}
		catch (Exception ex)
		{
			Logger.LogLine("[attachOffice][Failed] Exception:" + ex, LogLevel.WARNING);
			return Result.Unknown;
		}
		finally
		{
			if (application != null)
			{
				Marshal.ReleaseComObject(application);
				application = null;
			}
		}
		return Result.Fail;
	}

	public static Result matchExcelWindow(IntPtr hWnd, string document)
	{
		Excel.Application obj = (Excel.Application)Marshal2.GetActiveObject("Excel.Application");
		try
		{
			if (obj == null)
			{
				return Result.Unknown;
			}
			Excel.Windows windows = obj.Windows;
			foreach (Excel.Window item in windows)
			{
				if (item.Hwnd == hWnd.ToInt32())
				{
					// If the active sheet can't be cast to Worksheet, the cast throws and the
					// catch returns Unknown instead of moving to the next window.
					Excel.Worksheet worksheet = (Excel.Worksheet)item.ActiveSheet;
					if (worksheet == null)
					{
						continue;
					}
					Excel.Workbook workbook = (Excel.Workbook)worksheet.Parent;
					if (workbook == null || workbook.FullName == null)
					{
						continue;
					}
					if (document.Equals(workbook.FullName, StringComparison.OrdinalIgnoreCase))
					{
						return Result.OK;
					}
				}
			}
		}
		catch (Exception ex)
		{
			Logger.LogLine("[attachOffice][Failed] Exception:" + ex, LogLevel.WARNING);
			return Result.Unknown;
		}
		finally
		{
			if (obj != null)
			{
				Marshal.ReleaseComObject(obj);
				obj = null;
			}
		}
		return Result.Fail;
	}

	public static Result matchPowerpointWindow(string title, string document)
	{
		PowerPoint.Application application = (PowerPoint.Application)Marshal2.GetActiveObject("PowerPoint.Application");
		try
		{
			if (application == null)
			{
				return Result.Unknown;
			}
			foreach (PowerPoint.DocumentWindow window in application.Windows)
			{
				if (window.Presentation == null || window.Presentation.FullName == null || window.Caption == null)
				{
					continue;
				}
				// title.Contains is an ordinal, case-sensitive test, so the caption must appear in
				// title exactly as PowerPoint reports it.
				if (window.Presentation.FullName.Equals(document, StringComparison.OrdinalIgnoreCase) && title.Contains(window.Caption))
				{
					return Result.OK;
				}
			}
		}
		catch (Exception ex)
		{
			Logger.LogLine("[attachOffice][Failed] Exception:" + ex, LogLevel.WARNING);
			return Result.Unknown;
		}
		finally
		{
			if (application != null)
			{
				Marshal.ReleaseComObject(application);
				application = null;
			}
		}
		return Result.Fail;
	}
}
