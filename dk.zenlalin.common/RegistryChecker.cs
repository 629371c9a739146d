/*
 * Reads per-user settings from one registry key under the current-user hive, opened read-only.
 * Each public method opens the key afresh, reads one named value, writes the outcome to Trace and
 * disposes the key. Flags are true only when the value's text is exactly "1", and string settings
 * come back lowercased and trimmed. Any exception is written to Trace and becomes false or null,
 * so callers get a default instead of an error.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using Microsoft.Win32;

namespace dk.zenlalin.common
{
	public static class RegistryChecker
	{
		/// <summary>
		/// OpenSubKey returns null when the key is absent, and every caller handles that through
		/// its null-conditional chain.
		/// </summary>
		private static RegistryKey OpenSubKey()
		{
			return Registry.CurrentUser.OpenSubKey(@"Software\Zenlalin\Klient", false);
		}

		public static bool DisableConfigurationForm()
		{
			try
			{
				// A null key is allowed here: using skips disposal, the chain yields null, and the
				// flag comes out false.
				using (RegistryKey key = OpenSubKey())
				{
					string value = key?.GetValue("DisableConfigurationForm")?.ToString()?.ToLower(CultureInfo.InvariantCulture);
					// Only the text "1" counts, so "true", "yes" or a DWORD 0 all give false; a
					// DWORD 1 converts to "1" and gives true.
					var result = value == "1";
					Trace.WriteLine($"DisableConfigurationForm: {result}");
					return result;
				}
			}
			catch (Exception ex)
			{
				Trace.WriteLine(ex.Message);
				Trace.WriteLine(ex.StackTrace);
				return false;
			}
		}

		public static bool ForceAutoSendOnInsert()
		{
			try
			{
				using (RegistryKey key = OpenSubKey())
				{
					var value = key?.GetValue("ForceAutoSendOnInsert")?.ToString().ToLower(CultureInfo.InvariantCulture);
					var result = value == "1";
					Trace.WriteLine($"ForceAutoSendOnInsert: {result}");
					return result;
				}
			}
			catch (Exception ex)
			{
				Trace.WriteLine("BEGIN: Error reading ForceAutoSendOnInsert:");
				Trace.WriteLine(ex.Message);
				Trace.WriteLine(ex.StackTrace);
				Trace.WriteLine("END: Error reading ForceAutoSendOnInsert:");
				return false;
			}
		}

		public static bool IgnoreCheckUniqueProcess()
		{
			try
			{
				using (RegistryKey key = OpenSubKey())
				{
					var value = key?.GetValue("IgnoreCheckUniqueProcess")?.ToString().ToLower(CultureInfo.InvariantCulture);
					var result = value == "1";
					Trace.WriteLine($"IgnoreCheckUniqueProcess: {result}");
					return result;
				}
			}
			catch (Exception ex)
			{
				Trace.WriteLine("BEGIN: Error reading IgnoreCheckUniqueProcess:");
				Trace.WriteLine(ex.Message);
				Trace.WriteLine(ex.StackTrace);
				Trace.WriteLine("END: Error reading IgnoreCheckUniqueProcess:");
				return false;
			}
		}

		public static string License()
		{
			try
			{
				using (RegistryKey key = OpenSubKey())
				{
					var value = key?.GetValue("License")?.ToString().ToLower(CultureInfo.InvariantCulture);
					// Logs only whether a license exists and masks its content with asterisks.
					Trace.WriteLine("License: " + (value == null ? string.Empty : "***"));
					// Lowercased and trimmed; null when the key or value is missing or the read
					// failed.
					return value?.Trim();
				}
			}
			catch (Exception ex)
			{
				Trace.WriteLine("BEGIN: Error reading License:");
				Trace.WriteLine(ex.Message);
				Trace.WriteLine(ex.StackTrace);
				Trace.WriteLine("END: Error reading License:");
				return null;
			}
		}

		public static string InsertDirectory()
		{
			try
			{
				using (RegistryKey key = OpenSubKey())
				{
					// The path is lowercased before trimming, so callers receive it in lower case.
					var value = key?.GetValue("InsertDirectory")?.ToString().ToLower(CultureInfo.InvariantCulture);
					Trace.WriteLine("InsertDirectory: " + (value ?? string.Empty));
					return value?.Trim();
				}
			}
			catch (Exception ex)
			{
				Trace.WriteLine("BEGIN: Error reading InsertDirectory:");
				Trace.WriteLine(ex.Message);
				Trace.WriteLine(ex.StackTrace);
				Trace.WriteLine("END: Error reading InsertDirectory:");
				return null;
			}
		}
	}
}
