/*
 * A plain holder for one update record: a model name and key, from and to versions, a URL and a
 * status, all settable strings.
 */
using DorreTia;
using Microsoft.Win32;
using DorreTia.Utility;
using System.Text.Json;

namespace DDMextension.BackGroundWorker
{
	public class UpdateInfo
	{
		public string ModelName { get; set; }
		public string FromVersion { get; set; }
		public string ToVersion { get; set; }
		public string Modelkey { get; set; }
		public string url { get; set; }
		public string Status { get; set; }

		/// <summary>
		/// Url and status are optional and default to empty strings.
		/// </summary>
		public UpdateInfo(string model, string fromVersion, string toVersion,string key , string Url="",string status = "")
		{
			ModelName = model;
			FromVersion = fromVersion;
			ToVersion = toVersion;
			Modelkey = key;
			Status = status;
			url = Url;
		}
		/// <summary>
		/// Sets every property to an empty string so none starts null when the object is built
		/// without arguments.
		/// </summary>
		public UpdateInfo()
		{
			ModelName = string.Empty;
			FromVersion = string.Empty;
			ToVersion = string.Empty;
			Modelkey = string.Empty;
			url = string.Empty;
			Status = string.Empty;
		}
	}
}
