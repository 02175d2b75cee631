/*
 * Supplies ConvertEventArgs handlers that move a time-of-day value between a TimeSpan data value
 * and a DateTime control value, one handler for each direction of a binding.
 */
using System;
using System.Linq;
using System.Windows.Forms;

namespace JALRERIX.Common.Data
{
    public class BM_DataBinding_ConvertEvents
    { 
     /// <summary>
     /// Value must be a boxed TimeSpan or the cast throws. The result is today's date at midnight
     /// plus the span, so 22:00 becomes today at 22:00, and a span of 26:00 rolls over to tomorrow
     /// at 02:00.
     /// </summary>
     public void TimeSpanToDateTime(object sender, ConvertEventArgs conEventArg)
     {
           // sets a datetime with time span value (e.g. DB value 22:00 translated into <datetime of today with the time 22>
         // Get the value to be converted
            TimeSpan tsValue = (TimeSpan)conEventArg.Value;

            // Initialize value to a new DateTime using todays date
            DateTime dtValue = new DateTime();

            // Apply a date to the DateTimepicker - set time to the hour + minutes of the time span/sql result value
            dtValue = DateTime.Now.Date;
            dtValue = dtValue.Add(tsValue); 

            // Return the result through the ConvertEventArgs 
            conEventArg.Value = dtValue;
      }  

      /// <summary>
      /// Value must be a boxed DateTime. The date part is dropped, so any date at 22:15 yields
      /// 22:15:00.
      /// </summary>
      public void DateTimeToTimeSpan(object sender, ConvertEventArgs conEventArg)
     {
           // sets a timespan with datetime value (e.g. value 2009-02-26 22:00 translated into <time span of 22>
         // Get the value to be converted
            DateTime dtValue = (DateTime)conEventArg.Value;

            // Initialize value to a new TimeSpan
            TimeSpan tsValue = new TimeSpan();

            // extract time span from the date time 
            tsValue = dtValue.TimeOfDay;

            // Return the result through the ConvertEventArgs       
            conEventArg.Value = tsValue;
      } 
    
     
    }
}
