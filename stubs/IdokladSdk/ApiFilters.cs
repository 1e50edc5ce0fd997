/*
 * Part of the stand-in for the invoicing service's SDK (see ApiExplorer.cs): the filters, paging
 * and ordering of list requests, applied to the account file's rows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IdokladSdk.ApiModels;
using IdokladSdk.ApiModels.BaseModels;
using IdokladSdk.Enums;

namespace IdokladSdk.ApiFilters
{
    public class FilterItem<T> where T : struct, IComparable<T>
    {
        private FilterOperator? filterOperator;
        private T value;

        public void Set(FilterOperator filterOperator, T value)
        {
            this.filterOperator = filterOperator;
            this.value = value;
        }

        internal bool Matches(T actual)
        {
            switch (filterOperator)
            {
                case null:
                    return true;
                case FilterOperator.GreaterThanOrEqual:
                    return actual.CompareTo(value) >= 0;
                default:
                    return actual.CompareTo(value) == 0;
            }
        }
    }

    public class IssuedInvoiceFilter
    {
        public FilterItem<int> Exported { get; } = new FilterItem<int>();

        public FilterItem<DateTime> DateOfIssue { get; } = new FilterItem<DateTime>();

        internal bool Matches(IssuedInvoice invoice)
        {
            return Exported.Matches(invoice.Exported) && DateOfIssue.Matches(invoice.DateOfIssue);
        }
    }

    public class ApiFilter
    {
        private readonly IssuedInvoiceFilter filter;
        private string orderDescBy;

        public ApiFilter()
        {
        }

        public ApiFilter(IssuedInvoiceFilter filter)
        {
            this.filter = filter;
        }

        public int Page { get; set; } = 1;

        public int PageSize { get; set; } = 20;

        public ApiFilter AddOrderDesc(string propertyName)
        {
            orderDescBy = propertyName;
            return this;
        }

        /// <summary>
        /// Filters, orders (by Id unless told otherwise) and cuts out the requested page.
        /// </summary>
        internal RowsResultWrapper<T> Apply<T>(IEnumerable<T> rows)
        {
            var matching = rows.Where(row => filter == null || filter.Matches(row as IssuedInvoice));
            var ordered = orderDescBy == null
                ? matching.OrderBy(row => typeof(T).GetProperty("Id").GetValue(row))
                : matching.OrderByDescending(row => typeof(T).GetProperty(orderDescBy).GetValue(row));
            var all = ordered.ToList();
            return new RowsResultWrapper<T>
            {
                Data = all.Skip((Page - 1) * PageSize).Take(PageSize).ToList(),
                TotalItems = all.Count,
                TotalPages = (int)Math.Ceiling(all.Count / (double)PageSize),
            };
        }
    }
}
