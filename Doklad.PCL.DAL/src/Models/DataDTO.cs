/*
 * Holds one page of results: its items in Data plus the overall item and page counts. Data starts
 * as an empty list.
 */
using System.Collections.Generic;

namespace Doklad.PCL.DAL.Models
{
    public class DataDTO<T>
    {
        public DataDTO()
        {
            Data = new List<T>();
        }

        public List<T> Data { get; set; }

        public int TotalItems { get; set; }

        public int TotalPages { get; set; }
    }
}
