using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using App.Connection;
using Resources;

namespace App.Cluster {
	/// <summary>
	/// Wraps user32 SendInput so mouse and keyboard events are injected as if they came from local
	/// hardware; each helper sends exactly one event.
	/// </summary>
	internal class InputSimulator {
		/// <summary>
		/// Bit values follow the Win32 MOUSEEVENTF_* flags; the helpers below write the same
		/// numbers as literals into dwFlags.
		/// </summary>
		[Flags]
		public enum MouseEventFlags : uint {
			MOUSEEVENTF_MOVE = 1,
			MOUSEEVENTF_LEFTDOWN = 2,
			MOUSEEVENTF_LEFTUP = 4,
			MOUSEEVENTF_RIGHTDOWN = 8,
			MOUSEEVENTF_RIGHTUP = 16u,
			MOUSEEVENTF_MIDDLEDOWN = 32u,
			MOUSEEVENTF_MIDDLEUP = 64u,
			MOUSEEVENTF_WHEEL = 2048u,
			MOUSEEVENTF_VIRTUALDESK = 16384u,
			MOUSEEVENTF_ABSOLUTE = 32768u
		}

		/// <summary>
		/// Field order and types must match the Win32 MOUSEINPUT layout, because SendInput reads
		/// the struct by position.
		/// </summary>
		public struct MouseInput {
			public int dx;

			public int dy;

			public uint mouseData;

			public uint dwFlags;

			public uint time;

			public nint dwExtraInfo;
		}

		public struct HardwareMessage {
			public uint uMsg;

			public ushort wParamL;

			public ushort wParamH;
		}

		/// <summary>
		/// All three members start at offset 0 to mimic the native union; the struct is as large as
		/// its largest member, which keeps the size passed to SendInput right.
		/// </summary>
		[StructLayout(LayoutKind.Explicit)]
		public struct InputData {
			[FieldOffset(0)]
			public MouseInput Mouse;

			[FieldOffset(0)]
			public KeyboardInput Keyboard;

			[FieldOffset(0)]
			public HardwareMessage Hardware;
		}

		/// <summary>
		/// type picks which union member is read: 0 mouse, 1 keyboard, 2 hardware, matching the
		/// INPUT_* constants.
		/// </summary>
		public struct InputEvent {
			public int type;

			public InputData Data;
		}

		[Flags]
		public enum KeyEventFlags : uint {
			KEYEVENTF_KEYDOWN = 65280u,
			KEYEVENTF_KEYUP = 65282u,
			KEYEVENTF_SYSKEYDOWN = 65284u,
			KEYEVENTF_SYSKEYUP = 65288u
		}

		/// <summary>
		/// Must match the Win32 KEYBDINPUT layout field by field.
		/// </summary>
		public struct KeyboardInput {
			public ushort wVk;

			public ushort wScan;

			public uint dwFlags;

			public uint time;

			public nint dwExtraInfo;
		}

		public enum ProcessDpiAwareness {
			Process_DPI_Unaware,
			Process_System_DPI_Aware,
			Process_Per_Monitor_DPI_Aware
		}

		public const int INPUT_MOUSE = 0;

		public const int INPUT_KEYBOARD = 1;

		public const int INPUT_HARDWARE = 2;

		/// <summary>
		/// Flag values for KEYBDINPUT.dwFlags; SendKeyDown and SendKeyUp use the same numbers as
		/// literals.
		/// </summary>
		private const int KEYEVENTF_EXTENDEDKEY = 1;

		private const int KEYEVENTF_KEYUP = 2;

		/// <summary>
		/// The size argument must be Marshal.SizeOf(InputEvent); Windows rejects the call when it
		/// does not match the native INPUT size.
		/// </summary>
		[DllImport("user32.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.StdCall)]
		[DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
		public static extern void SendInput(uint inputCount, ref InputEvent input, int size);

		[DllImport("user32.dll", ExactSpelling = true)]
		[DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
		public static extern nint GetMessageExtraInfo();

		[DllImport("user32.dll", ExactSpelling = true, SetLastError = true)]
		[DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
		public static extern bool SetCursorPos(int x, int y);

		[DllImport("user32.dll", ExactSpelling = true)]
		[DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
		private static extern bool GetCursorPos(out Point2 point);

		[DllImport("user32.dll", ExactSpelling = true, SetLastError = true)]
		[DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
		private static extern bool SetSystemCursor(nint cursor, uint id);

		[DllImport("user32.dll", ExactSpelling = true, SetLastError = true)]
		[DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
		private static extern nint CreateCursor(nint instance, int hotSpotX, int hotSpotY, int width, int height, byte[] andPlane, byte[] xorPlane);

		[DllImport("user32.dll", EntryPoint = "SystemParametersInfoW", ExactSpelling = true, SetLastError = true)]
		[DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
		private static extern bool SystemParametersInfo(uint action, uint param, nint value, uint winIni);

		[DllImport("shcore.dll", ExactSpelling = true)]
		[DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
		private static extern int GetProcessDpiAwareness(nint process, out ProcessDpiAwareness awareness);

		[DllImport("shcore.dll", ExactSpelling = true)]
		[DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
		private static extern int SetProcessDpiAwareness(ProcessDpiAwareness awareness);

		[DllImport("user32.dll")]
		public static extern uint MapVirtualKey(uint code, uint mapType);

		/// <summary>
		/// dx and dy are relative because MOUSEEVENTF_ABSOLUTE is not set, so the system may apply
		/// pointer acceleration to them.
		/// </summary>
		public static void MoveMouse(int dx, int dy)
		{
			InputEvent input = CreateMouseInput();
			input.Data.Mouse.dx = dx;
			input.Data.Mouse.dy = dy;
			// 1 is MOUSEEVENTF_MOVE.
			input.Data.Mouse.dwFlags = 1u;
			input.Data.Mouse.dwExtraInfo = GetMessageExtraInfo();
			SendInput(1u, ref input, Marshal.SizeOf(typeof(InputEvent)));
		}

		public static void MouseLeftDown()
		{
			InputEvent input = CreateMouseInput();
			input.Data.Mouse.dwFlags = 2u;
			input.Data.Mouse.dwExtraInfo = GetMessageExtraInfo();
			SendInput(1u, ref input, Marshal.SizeOf(typeof(InputEvent)));
		}

		public static void MouseLeftUp()
		{
			InputEvent input = CreateMouseInput();
			input.Data.Mouse.dwFlags = 4u;
			input.Data.Mouse.dwExtraInfo = GetMessageExtraInfo();
			SendInput(1u, ref input, Marshal.SizeOf(typeof(InputEvent)));
		}

		public static void MouseRightDown()
		{
			InputEvent input = CreateMouseInput();
			input.Data.Mouse.dwFlags = 8u;
			input.Data.Mouse.dwExtraInfo = GetMessageExtraInfo();
			SendInput(1u, ref input, Marshal.SizeOf(typeof(InputEvent)));
		}

		public static void MouseRightUp()
		{
			InputEvent input = CreateMouseInput();
			input.Data.Mouse.dwFlags = 16u;
			input.Data.Mouse.dwExtraInfo = GetMessageExtraInfo();
			SendInput(1u, ref input, Marshal.SizeOf(typeof(InputEvent)));
		}

		public static void MouseMiddleDown()
		{
			InputEvent input = CreateMouseInput();
			input.Data.Mouse.dwFlags = 32u;
			input.Data.Mouse.dwExtraInfo = GetMessageExtraInfo();
			SendInput(1u, ref input, Marshal.SizeOf(typeof(InputEvent)));
		}

		public static void MouseMiddleUp()
		{
			InputEvent input = CreateMouseInput();
			input.Data.Mouse.dwFlags = 64u;
			input.Data.Mouse.dwExtraInfo = GetMessageExtraInfo();
			SendInput(1u, ref input, Marshal.SizeOf(typeof(InputEvent)));
		}

		public static void MouseWheel(int delta)
		{
			InputEvent input = CreateMouseInput();
			// Casting to uint keeps the two's-complement bits, so a negative delta such as -120
			// still scrolls the other way.
			input.Data.Mouse.mouseData = (uint)delta;
			input.Data.Mouse.dwFlags = 2048u;
			input.Data.Mouse.dwExtraInfo = GetMessageExtraInfo();
			SendInput(1u, ref input, Marshal.SizeOf(typeof(InputEvent)));
		}

		/// <summary>
		/// The cursor's position in screen coordinates (Point2 has the layout of the Win32 POINT).
		/// </summary>
		public static Point2 GetCursorLocation()
		{
			GetCursorPos(out Point2 point);
			return point;
		}

		/// <summary>
		/// Tries SetCursorPos up to 3 times and stops at the first success; if all three fail it
		/// only logs and does not throw.
		/// </summary>
		public static void SetCursorPosWithRetry(int x, int y)
		{
			ProcessDpiAwareness awareness;
			// The DPI awareness is only logged; it tells which coordinate space x and y are read
			// in.
			int result = GetProcessDpiAwareness(Process.GetCurrentProcess().Handle, out awareness);
			Serilog.Log.Debug($"{StringResources.GetString275()}{awareness}{StringResources.GetString276()}{result.ToString(StringResources.GetString205())}");
			bool success = false;
			for (int attempts = 3; !success && attempts > 0; attempts--)
			{
				success = SetCursorPos(x, y);
				if (!success)
				{
					int error = Marshal.GetLastWin32Error();
					Serilog.Log.Error($"{StringResources.GetString277()}{x}{StringResources.GetString136()}{y}{StringResources.GetString278()}{error}");
				}
			}
		}

		private static InputEvent CreateMouseInput()
		{
			InputEvent input = default(InputEvent);
			input.type = 0;
			input.Data = default(InputData);
			input.Data.Mouse = default(MouseInput);
			return input;
		}

		public static void SendKeyDown(byte virtualKey)
		{
			InputEvent input = CreateKeyboardInput();
			byte flags = 0;
			if (IsExtendedKey(virtualKey))
			{
				flags |= 1;
			}
			input.Data.Keyboard.wVk = virtualKey;
			// Map type 0 turns a virtual key into a scan code; only the low byte is kept.
			input.Data.Keyboard.wScan = (ushort)(MapVirtualKey(virtualKey, 0u) & 0xFF);
			input.Data.Keyboard.dwFlags = flags;
			input.Data.Keyboard.dwExtraInfo = GetMessageExtraInfo();
			input.Data.Keyboard.time = 0u;
			SendInput(1u, ref input, Marshal.SizeOf(typeof(InputEvent)));
		}

		public static void SendKeyUp(byte virtualKey)
		{
			InputEvent input = CreateKeyboardInput();
			// 2 is KEYEVENTF_KEYUP; without it the event would be read as another key press.
			byte flags = 2;
			if (IsExtendedKey(virtualKey))
			{
				// Extended keys also need KEYEVENTF_EXTENDEDKEY (1) on release, or the key-up may
				// not match its key-down.
				flags |= 1;
			}
			input.Data.Keyboard.wVk = virtualKey;
			input.Data.Keyboard.wScan = (ushort)(MapVirtualKey(virtualKey, 0u) & 0xFF);
			input.Data.Keyboard.dwFlags = flags;
			input.Data.Keyboard.dwExtraInfo = GetMessageExtraInfo();
			input.Data.Keyboard.time = 0u;
			SendInput(1u, ref input, Marshal.SizeOf(typeof(InputEvent)));
		}

		private static InputEvent CreateKeyboardInput()
		{
			InputEvent input = default(InputEvent);
			input.type = 1;
			input.Data = default(InputData);
			input.Data.Keyboard = default(KeyboardInput);
			return input;
		}

		/// <summary>
		/// The keys of the navigation block (PgUp, PgDn, End, Home, the arrows, Insert, Delete),
		/// the Windows and menu keys, numpad divide, NumLock and the right Ctrl and Alt are
		/// extended; without the flag they would arrive as their numpad or left-hand twins.
		/// </summary>
		private static bool IsExtendedKey(byte virtualKey)
		{
			if (virtualKey is (>= 33 and <= 40) or 45 or 46 or (>= 91 and <= 93) or 111 or 144 or 163 or 165)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Windows has no call that hides the pointer of every program: hiding puts a blank cursor
		/// in place of each standard system cursor, and showing reloads the user's cursor scheme
		/// (SPI_SETCURSORS).
		/// </summary>
		private static bool ShowSystemCursor(bool show)
		{
			if (show)
			{
				return SystemParametersInfo(0x57, 0, 0, 0);
			}
			foreach (uint id in new uint[] { 32512, 32513, 32514, 32515, 32516, 32642, 32643, 32644, 32645, 32646, 32648, 32649, 32650 })
			{
				// SetSystemCursor takes over the cursor it is given, so every id gets its own blank
				// one (AND plane all ones, XOR plane all zeros).
				nint blank = CreateCursor(0, 0, 0, 32, 32, Enumerable.Repeat((byte)0xFF, 128).ToArray(), new byte[128]);
				if (blank == 0 || !SetSystemCursor(blank, id))
				{
					return false;
				}
			}
			return true;
		}

		public static void ShowCursor()
		{
			if (!ShowSystemCursor(true))
			{
				int error = Marshal.GetLastWin32Error();
				Serilog.Log.Error($"{StringResources.GetString279()}{error}");
			}
		}

		public static void HideCursor()
		{
			if (!ShowSystemCursor(false))
			{
				int error = Marshal.GetLastWin32Error();
				Serilog.Log.Error($"{StringResources.GetString279()}{error}");
			}
		}
	}
}
