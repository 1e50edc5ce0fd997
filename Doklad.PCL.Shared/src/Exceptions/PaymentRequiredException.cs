/*
 * Exception type with only a parameterless constructor, told apart by its type alone.
 */
using System;

namespace Doklad.PCL.Shared.Exceptions
{
    public class PaymentRequiredException:Exception
    {
        public PaymentRequiredException()
        {
           
        }
    }
}
