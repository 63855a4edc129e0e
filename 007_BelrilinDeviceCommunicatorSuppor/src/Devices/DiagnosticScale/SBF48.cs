/*
 * Reads a body-composition scale over USB HID. ReadData opens the device, then SendData writes one
 * feature report and reads 1024 reports, and each report is stored as one 8-column row of a raw
 * table. GetGeneratedData takes settings and the device name from rows 1020–1021 and builds each
 * filled profile from rows 992–1001. It then compacts that profile's 96-row block into a second
 * table, which GetCurrentUserData decodes into readings. Steps record failures in shared status,
 * error and stack-trace fields, Initialize also rethrows, and the result object is built from
 * those fields.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Belrilin.DeviceCommunicator.SerialSupportLib.Utility;
using Belrilin.DeviceCommunicator.SupportLib.Entity;
using static Belrilin.DeviceCommunicator.SupportLib.Entity.General;
using Belrilin.DeviceCommunicator.SupportLib.HelperMethods;
using Belrilin.DeviceCommunicator.SupportLib.Measure;
using Belrilin.DeviceCommunicator.UsbSupportLib;

namespace Belrilin.DeviceCommunicator.SupportLib.Devices.DiagnosticScale
{
	using DiagnosticScale = Belrilin.DeviceCommunicator.SupportLib.Measure.DiagnosticScale;
	using HelperMethods = Belrilin.DeviceCommunicator.SerialSupportLib.Utility.HelperMethods;

	public class SBF48 : IDiagnosticScale
	{
		/// <summary>
		/// Hex strings, parsed as hexadecimal in CheckIfDeviceIsConnected and passed as strings to
		/// CommonMethods.EnumrateHIDDevice in Initialize.
		/// </summary>
		private const string productId = "8010";
		private const string vendorId = "04D9";
		/// <summary>
		/// Text dump of every report, with each byte as three decimal digits and one report per
		/// CRLF-ended line; returned as DecimalMessage.
		/// </summary>
		private string recievedMessage = string.Empty;

		private string errorMessage = string.Empty;
		private string stackTrace = string.Empty;

		/// <summary>
		/// Sent as the second byte of the feature report, and also the number of rows in each of a
		/// profile's six 16-row groups.
		/// </summary>
		private const int totalSignalCountForOneItem = 16;

		/// <summary>
		/// Compacted rows: each profile's used rows are appended here back to back, and
		/// currentDataIndex is the next free row.
		/// </summary>
		private readonly int[,] dataOfAllMemoryZone = new int[5000, 8];
		/// <summary>
		/// Up to ten profile rows in packed order; userDetailSlots holds the slot (0–9) each one
		/// came from.
		/// </summary>
		private readonly int[,] userDetails = new int[10, 8];
		private readonly int[] userDetailSlots = new int[10];

		/// <summary>
		/// Raw rows in arrival order: row n is the n-th report read, and currentDataIndexTemp is
		/// the next row to fill.
		/// </summary>
		private readonly int[,] dataOfAllMemoryZoneTemp = new int[5000, 8];
		private int currentDataIndexTemp;
		private int currentUserDetailsIndex;
		private int currentDataIndex;
		/// <summary>
		/// Range of rows in dataOfAllMemoryZone that belongs to the profile being decoded; the
		/// start moves to the end after each profile.
		/// </summary>
		private int currentUserDataStartIndex;
		private int currentUserDataEndIndex;
		/// <summary>
		/// First raw row of the current profile's 96-row block.
		/// </summary>
		private int dataOfAllMemoryZoneTempIndex;
		private ConnectionStatus connectionStatus = ConnectionStatus.Success;
		private ConnectionErrorCode connectionErrorCode;
		private DateTime? systemDate;
		private string deviceName = string.Empty;
		private Unit unit;
		private Language language;
		private bool guestMode;
		/// <summary>
		/// Set once any profile reports a positive observation count; if it stays false,
		/// GetGeneratedData marks the read as NoDataFound.
		/// </summary>
		private bool IsDataAvailableOnDevice;
		private readonly Dictionary<int, UserDetail> allUserDetails = new Dictionary<int, UserDetail>();

		public DiagnosticScaleObservation ReadData()
		{
			var allObservations = new Dictionary<int, List<DiagnosticScale>>();
			// Initialize rethrows its own exceptions, so those leave ReadData; when no device is
			// found it returns null, which using accepts.
			using (var device = Initialize())
			{
				if (connectionStatus == ConnectionStatus.Success)
				{
					SendData(device);
				
					// SendData reports failure only through connectionStatus, so the status is
					// checked again before decoding.
					if (connectionStatus == ConnectionStatus.Success)
					{
						try
						{
							allObservations = GetGeneratedData();
						}
						catch (Exception exception)
						{
							connectionStatus = ConnectionStatus.Failure;
							connectionErrorCode = ConnectionErrorCode.FormateDataError;
							errorMessage = exception.Message;
							stackTrace = exception.StackTrace;
						}
					}

					// Reached only when Initialize succeeded; a failed close also sets the status
					// to Failure.
					CloseDevice(device);
				}
				var diagnosticScaleObservation = new DiagnosticScaleObservation
				{
					AllObservations = allObservations,
					ConnectionStatus = connectionStatus,
					ConnectionErrorCode = connectionErrorCode,
					ErrorMessage = errorMessage,
					StackTrace = stackTrace,
					DecimalMessage = recievedMessage,
					SystemDate = systemDate,
					Unit = unit,
					Language = language,
					GuestMode = guestMode,
					UserDetails = allUserDetails,
					DeviceName = deviceName
				};
				HelperMethods.WriteIntoMemoryLog("Data transfer Status : " + connectionStatus);
				if (connectionStatus == ConnectionStatus.Failure)
					HelperMethods.WriteIntoMemoryLog("Error Code : " + connectionErrorCode);
				return diagnosticScaleObservation;
			}
		}

		public DiagnosticScaleObservation ReadDecimalData()
		{
			// Runs the same transfer as ReadData without decoding, so only the raw dump and the
			// status fields are filled; AllObservations and DeviceName are not set.
			using (var device = Initialize())
			{
				if (connectionStatus == ConnectionStatus.Success)
				{
					SendData(device);					
				}
				CloseDevice(device);
				var diagnosticScaleObservation = new DiagnosticScaleObservation
				{
					ConnectionStatus = connectionStatus,
					ConnectionErrorCode = connectionErrorCode,
					ErrorMessage = errorMessage,
					StackTrace = stackTrace,
					DecimalMessage = recievedMessage,
					SystemDate = systemDate,
					Unit = unit,
					Language = language,
					GuestMode = guestMode,
					UserDetails = allUserDetails
				};
				return diagnosticScaleObservation;
			}
		}
		public bool CheckIfDeviceIsConnected()
		{
			// Enumerates by vendor and product without opening the device; the first match, if
			// any, is disposed at once.
			int productIdInt = Int32.Parse(productId, NumberStyles.HexNumber);
			int vendorIdInt = Int32.Parse(vendorId, NumberStyles.HexNumber);
			using (var device = HidDevices.Enumerate(vendorIdInt, productIdInt).FirstOrDefault())
			{
				return ((device != null));
			}
		}

		/// <summary>
		/// Each byte is padded to three decimal digits, so bytes 5, 42 and 200 become "005 042
		/// 200". The trimmed text is parsed into the next raw row, and the untrimmed text is
		/// appended to the dump. Errors here set the code and message but not the status, so the
		/// read loop continues.
		/// </summary>
		private void OnReport(HidReport report)
		{
			try
			{
				string decimalString = String.Empty;
				byte[] data = report.Data;
				foreach (byte t in data)
				{
					if (t.ToString().Length == 1)
					{
						decimalString += "00";
					}
					if (t.ToString().Length == 2)
					{
						decimalString += "0";
					}
					decimalString = decimalString + t.ToString() + " ";
				}
				FormateReceivedData(decimalString.Trim());
				recievedMessage = recievedMessage + decimalString + "\r\n";
			}
			catch (Exception ex)
			{
				connectionErrorCode = ConnectionErrorCode.DataTransferFailure;
				errorMessage = ex.Message;
				stackTrace = ex.StackTrace;
			}
		}

		private void DeviceAttachedHandler()
		{
		}

		private static void DeviceRemovedHandler()
		{ }

		/// <summary>
		/// Returns the device even when it could not be opened, and null when none was found, so
		/// callers must check connectionStatus, which is set to Failure with NoDeviceDetected or
		/// DeviceNeedsToBeDetectedAgain. Exceptions are logged, recorded and rethrown.
		/// </summary>
		public HidDevice Initialize()
		{
			try
			{
				HelperMethods.WriteIntoMemoryLog("Data transfer started for SBF48");
				HidDevice device = CommonMethods.EnumrateHIDDevice(vendorId, productId);
								
				if (device == null)
				{
					HelperMethods.WriteIntoMemoryLog("Device not found");
					connectionStatus = ConnectionStatus.Failure;
					connectionErrorCode = ConnectionErrorCode.NoDeviceDetected;
				}
				else
				{ 
					HelperMethods.WriteIntoMemoryLog("Device found and trying to open device to read data");
					bool deviceOpened = device.OpenDevice();
					if (deviceOpened)
					{
						device.Inserted += DeviceAttachedHandler;
						device.Removed += DeviceRemovedHandler;
						device.MonitorDeviceEvents = true;
					}
					else
					{
						connectionStatus = ConnectionStatus.Failure;
						connectionErrorCode = ConnectionErrorCode.DeviceNeedsToBeDetectedAgain;
					}
				}
				return device;
			}
			catch (Exception ex)
			{
				HelperMethods.WriteIntoMemoryLog("Error occured while opening device");
				HelperMethods.ErrorLog(ex);
				connectionStatus = ConnectionStatus.Failure;
				connectionErrorCode = ConnectionErrorCode.DataTransferFailure;
				errorMessage = ex.Message;
				stackTrace = ex.StackTrace;
				throw;
			}

		}

		/// <summary>
		/// Writes a 9-byte feature report whose second byte is 0x10, then reads exactly 1024 input
		/// reports, one raw row each. An exception partway through keeps the rows already read but
		/// sets Failure, so ReadData skips decoding.
		/// </summary>
		private void SendData(HidDevice device)
		{
			try
			{
				byte[] dataToSend = { 0x00, totalSignalCountForOneItem, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 };
				HelperMethods.WriteIntoMemoryLog("Sending 0X10 Signal");
				device.SetFeature(ref dataToSend);
				HelperMethods.WriteIntoMemoryLog("0X10 Signal Sent and now waiting for data");
				for (var i = 0; i < 1024; i++)
				{
					OnReport(device.ReadReport());
				}
			}
			catch (Exception exception)
			{
				HelperMethods.WriteIntoMemoryLog("Error occured while Sending 5A Signal");
				HelperMethods.ErrorLog(exception);
				connectionStatus = ConnectionStatus.Failure;
				connectionErrorCode = ConnectionErrorCode.DataTransferFailure;
				errorMessage = exception.Message;
				stackTrace = exception.StackTrace;
			}
		}

		public void CloseDevice(HidDevice device)
		{
			try
			{
				device.CloseDevice();
			}
			catch (Exception exception)
			{
				connectionStatus = ConnectionStatus.Failure;
				connectionErrorCode = ConnectionErrorCode.DataTransferFailure;
				errorMessage = exception.Message;
				stackTrace = exception.StackTrace;
			}
		}

		/// <summary>
		/// Each space-separated field becomes one column of the next raw row. The table has eight
		/// columns, so a longer report throws into the catch below, which sets FormateDataError,
		/// and the row index does not advance.
		/// </summary>
		private void FormateReceivedData(string decimalString)
		{
			try
			{
				HelperMethods.WriteIntoMemoryLog("Formatting Data : Start");
				bool userDetailsFound = false;
				if(decimalString!=null)
				{
					var bytes = decimalString.Split(' ');
					if (bytes.Length > 0)
					{
						for (int i = 0; i < bytes.Length; i++)
						{
							dataOfAllMemoryZoneTemp[currentDataIndexTemp, i] = ConversionMethods.ConvertToInt32(bytes[i]);
							// Rows 992-1001 are ten profile slots. Empty slots are skipped and the
							// index advances only for filled ones, so profiles are packed in slot
							// order, each with its slot kept beside it.
							if (currentDataIndexTemp >= 992 && currentDataIndexTemp <= 1001)
							{
								// The whole row text is compared, so a single filled-or-empty
								// verdict applies to every column of the row.
								if (decimalString != ConstantSignal00 && decimalString != ConstantSignalFF00FF)
								{
									userDetails[currentUserDetailsIndex, i] = ConversionMethods.ConvertToInt32(bytes[i]);
									userDetailSlots[currentUserDetailsIndex] = currentDataIndexTemp - 992;
									userDetailsFound = true;
								}
								else
								{
									userDetailsFound = false;
								}
							}
						}
						currentDataIndexTemp++;
						if (userDetailsFound) currentUserDetailsIndex++;
					}
				}
				HelperMethods.WriteIntoMemoryLog("Formatting Data : End");
			}
			catch (Exception exception)
			{
				HelperMethods.WriteIntoMemoryLog("Error occured while Formatting Data");
				HelperMethods.ErrorLog(exception);
				connectionStatus = ConnectionStatus.Failure;
				connectionErrorCode = ConnectionErrorCode.FormateDataError;
				errorMessage = exception.Message;
				stackTrace = exception.StackTrace;
			}
		}

		/// <summary>
		/// A block is six groups of 16 rows, and only the first currentUserRowsForOneItem rows of
		/// each group are copied to the compacted table. With 3, block rows 0–2, 16–18, …, 80–82
		/// are copied, 18 in all; with 0, nothing is copied. currentUserDataEndIndex then marks the
		/// new end.
		/// </summary>
		private void SkipEmptyRowsForUser(int currentUserRowsForOneItem)
		{
			var emptyRowsForOneItem = totalSignalCountForOneItem - currentUserRowsForOneItem;
			// The inner loop advances i past the copied rows and the step adds the skipped ones,
			// so each pass moves i by exactly 16.
			for (int i = dataOfAllMemoryZoneTempIndex; i < dataOfAllMemoryZoneTempIndex + 96; i = i + emptyRowsForOneItem)
			{
				for (int j = 0; j < currentUserRowsForOneItem; j++)
				{
					for (int k = 0; k < 8; k++)
					{
						dataOfAllMemoryZone[currentDataIndex, k] = dataOfAllMemoryZoneTemp[i, k];
					}
					i++;
					currentDataIndex++;
				}
			}

			dataOfAllMemoryZoneTempIndex = dataOfAllMemoryZoneTempIndex + 96;
			currentUserDataEndIndex = currentDataIndex;
		}

		/// <summary>
		/// Must run after all reports are stored. Profiles are decoded in packed order, and each
		/// GetCurrentUserData call reads compacted rows starting at currentUserDataStartIndex, so
		/// the start has to move to the end right after each call.
		/// </summary>
		private Dictionary<int, List<DiagnosticScale>> GetGeneratedData()
		{
			var allObservations = new Dictionary<int, List<DiagnosticScale>>();
			try
			{				
				try
				{
					// Row 1020 holds date fields in columns 0, 1, 3 and 4 and a settings byte in
					// column 2; columns 2–6 of row 1021 are the five device-name characters.
					// Failures here are swallowed so that profiles still decode.
					systemDate = General.CalculateDateWithHourAndMin(dataOfAllMemoryZoneTemp[1020, 0], dataOfAllMemoryZoneTemp[1020, 1], dataOfAllMemoryZoneTemp[1020, 3], dataOfAllMemoryZoneTemp[1020, 4]);
					General.GetLanguageAndUnit(dataOfAllMemoryZoneTemp[1020, 2], ref language, ref unit, ref guestMode);
					deviceName = Convert.ToChar(dataOfAllMemoryZoneTemp[1021, 2]).ToString() + Convert.ToChar(dataOfAllMemoryZoneTemp[1021, 3]).ToString() +
					             Convert.ToChar(dataOfAllMemoryZoneTemp[1021, 4]).ToString() + Convert.ToChar(dataOfAllMemoryZoneTemp[1021, 5]).ToString() +
					             Convert.ToChar(dataOfAllMemoryZoneTemp[1021, 6]).ToString();
				}
				catch (Exception ex)
				{
					//never break code in catch
				}
				// userDetails always has 80 cells, so this is the number of filled profiles found.
				var totalUserDetails = userDetails.Length > 0 ? currentUserDetailsIndex : 0;
				Gender gender = Gender.Male;
				int activityLevel = 0;
				for (int i = 0; i < totalUserDetails; i++)
				{
					UserDetail userDetail = new UserDetail();
					if (userDetails != null)
					{
						// Profile row layout: column 1 is height, 2–3 birthday, 4 gender and
						// activity level, 5 observation count, 6 remaining, 7 target weight;
						// column 0 is not read.
						userDetail.Height = userDetails[i, 1];
						userDetail.Birthday = General.CalculateDate(userDetails[i, 2], userDetails[i, 3]);
						General.GetGenderAndAct(userDetails[i, 4], ref gender, ref activityLevel);
						userDetail.Gender = gender;
						userDetail.ActivityLevel = activityLevel;
						userDetail.NoOfObservations = userDetails[i, 5];
						userDetail.RemainingObservations = userDetails[i, 6];
						userDetail.TargetWeight = userDetails[i, 7];
					}
					// Each profile slot owns a fixed 96-row block of the dump.
					dataOfAllMemoryZoneTempIndex = userDetailSlots[i] * 96;
					var data = GetCurrentUserData(userDetail.NoOfObservations);
					currentUserDataStartIndex = currentUserDataEndIndex;
					
					// Users are keyed by their profile slot, from 1.
					allObservations.Add(userDetailSlots[i] + 1, data);
					allUserDetails.Add(userDetailSlots[i] + 1, userDetail);

					if (userDetail.NoOfObservations > 0)
						IsDataAvailableOnDevice = true;
				}

				if (!IsDataAvailableOnDevice)
				{
					connectionStatus = ConnectionStatus.Failure;
					connectionErrorCode = ConnectionErrorCode.NoDataFound;
				}
			}
			catch (Exception exception)
			{
				connectionStatus = ConnectionStatus.Failure;
				connectionErrorCode = ConnectionErrorCode.FormateDataError;
				errorMessage = exception.Message;
				stackTrace = exception.StackTrace;
			}

			return allObservations;
		}

		/// <summary>
		/// Readings are packed four per row, so rows per group is the count divided by 4, rounded
		/// up: 10 readings need 3 rows, giving 12 slots, of which two are padding.
		/// </summary>
		private List<DiagnosticScale> GetCurrentUserData(int currentUserObservations)
		{
			int totalRowsForCurrentUser;
			if (currentUserObservations % 4 != 0)
				totalRowsForCurrentUser = currentUserObservations / 4 + 1;
			else
				totalRowsForCurrentUser = currentUserObservations / 4;

			SkipEmptyRowsForUser(totalRowsForCurrentUser);

			var result = new List<DiagnosticScale>();
			var progressedData = new int[150, 4];
			int m = 0;
			for (int i = currentUserDataStartIndex; i < currentUserDataEndIndex; i++)
			{
				var indexToSplit = 0;
				for (int j = 0; j < 4; j++)
				{
					// Each row holds four big-endian 16-bit values: bytes 002 and 188 give
					// 2*256+188 = 700.
					progressedData[m, j] = dataOfAllMemoryZone[i, indexToSplit] * 256 + dataOfAllMemoryZone[i, indexToSplit + 1];
					indexToSplit += 2;
				}
				m++;
			}
			// Column i, row j of group 0 is one reading, and the same position in groups 1–5,
			// offset by multiples of the row count, holds its fat, water, muscle, date and time;
			// readings come out column by column.
			for (int i = 0; i < 4; i++)
			{
				for (int j = 0; j < totalRowsForCurrentUser; j++)
				{
					var diagnosticScale = new DiagnosticScale();

					// Values are stored in tenths, so 700 becomes 70.0 kg; pounds and stones are
					// derived from the kilograms.
					diagnosticScale.WeightInKG = ConversionMethods.RoundDecimalValue((decimal)progressedData[j, i] / 10, 1);
					diagnosticScale.WeightInLb = ConversionMethods.RoundDecimalValue(diagnosticScale.WeightInKG * (decimal)2.20462, 1);
					diagnosticScale.WeightInSt = ConversionMethods.RoundDecimalValue(diagnosticScale.WeightInLb / 14, 1);

					diagnosticScale.BodyFat = (decimal)progressedData[j + totalRowsForCurrentUser, i] / 10;
					diagnosticScale.Water = (decimal)progressedData[j + totalRowsForCurrentUser * 2, i] / 10;
					diagnosticScale.Muscles = (decimal)progressedData[j + totalRowsForCurrentUser * 3, i] / 10;

					// Slots with zero weight and zero body fat are padding and are dropped, as are
					// readings whose decoded date is DateTime.MinValue.
					if (diagnosticScale.WeightInKG == 0 && diagnosticScale.BodyFat == 0)
					{ }
					else
					{
						diagnosticScale.Date = General.GetObservationDate(progressedData[j + totalRowsForCurrentUser * 4, i]);
						diagnosticScale.Time = diagnosticScale.Date.Add(General.GetObservationTime(progressedData[j + totalRowsForCurrentUser * 5, i]));

						if (diagnosticScale.Date != DateTime.MinValue)
							result.Add(diagnosticScale);
					}
				}
			}

			return result;
		}
	}
}
