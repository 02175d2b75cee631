/*
 * Decides whether the last calibration is less than 24 hours old, measured against local time, and
 * how much of that window remains.
 */
using System;

namespace ColorReaderSDK
{
    public class CalibrationStatus
    {
		public bool IsCalibrated { get; private set; }
		public DateTime CalibratedOn { get; private set; }
		public TimeSpan CalibrationInterval { get; private set; }
		public TimeSpan TimeLeft { get; private set; }
		internal CalibrationStatus() : this(DateTime.MinValue) { }
		internal CalibrationStatus(DateTime calibratedOn)
		{
			CalibrationInterval = TimeSpan.FromHours(24);
			CalibratedOn = calibratedOn;
			IsCalibrated = DateTime.Now.Subtract(calibratedOn) < CalibrationInterval;
			// Calibrated 20 hours ago leaves 4 hours; past 24 hours, or never calibrated, it
			// leaves zero.
			TimeLeft = IsCalibrated ? (CalibrationInterval - DateTime.Now.Subtract(calibratedOn)) : TimeSpan.FromHours(0);
		}
	}
}
