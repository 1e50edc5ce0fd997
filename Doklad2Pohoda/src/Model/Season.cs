namespace Doklad2Pohoda.Model
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// An accounting season: one calendar year. The picker shows its year.
    /// </summary>
    public class Season
    {
        public DateTime StartDate { get; set; }

        public DateTime EndDate { get; set; }

        /// <summary>
        /// Adds the previous calendar year and the current one, so the current year is at index 1.
        /// </summary>
        public static void FillSeasonsList(List<Season> seasons)
        {
            for (int year = DateTime.Now.Year - 1; year <= DateTime.Now.Year; year++)
            {
                seasons.Add(new Season { StartDate = new DateTime(year, 1, 1), EndDate = new DateTime(year, 12, 31) });
            }
        }

        public override string ToString()
        {
            return StartDate.Year.ToString();
        }
    }
}
