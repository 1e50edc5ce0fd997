/*
 * Holds one page of results: its items plus the overall item and page counts. Items starts as an
 * empty list.
 */
using System.Collections.Generic;

namespace Doklad.PCL.DAL
{
    public class DataDTO<T>
    {
        public DataDTO()
        {
            Items = new List<T>();
        }

        public List<T> Items { get; set; }

        public int TotalItems { get; set; }

        public int TotalPages { get; set; }
    }
}
