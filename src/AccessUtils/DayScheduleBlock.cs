namespace AccessUtils
{
    using System;
    using System.Collections;
    using System.Text;

    /// <summary>
    /// One block of a day in a week timezone
    /// </summary>
    public class DayScheduleBlock
    {
        public TimeSpan StartTime { get; set; }
        public TimeSpan EndTime { get; set; }

        /// <summary>
        /// Day part of an InBio timezone record: SunTime1 to SatTime3, each (start HHMM &lt;&lt; 16) + end HHMM, 0 for no block
        /// </summary>
        /// <param name="weekTimeZone">DayOfWeek to an ArrayList of up to three DayScheduleBlock</param>
        public String GetTZStringZKInBio(Hashtable weekTimeZone)
        {
            StringBuilder sb = new StringBuilder();
            for (DayOfWeek day = DayOfWeek.Sunday; day <= DayOfWeek.Saturday; day++)
            {
                ArrayList blocks = weekTimeZone[day] as ArrayList;
                for (int i = 0; i < 3; i++)
                {
                    int value = 0;
                    if (blocks != null && i < blocks.Count)
                    {
                        DayScheduleBlock block = (DayScheduleBlock)blocks[i];
                        value = (ToHHMM(block.StartTime) << 16) + ToHHMM(block.EndTime);
                    }
                    sb.Append(day.ToString().Substring(0, 3) + "Time" + (i + 1) + "=" + value + "\t");
                }
            }
            return sb.ToString();
        }

        private static int ToHHMM(TimeSpan time)
        {
            return (int)time.TotalHours * 100 + time.Minutes;
        }
    }
}
