/*
 * Holds one lazily created shared instance whose ShowPaymentRequired event is raised by
 * RestApiAccess and RestApiInterceptor when an API call reports that payment is required.
 */
using System;


namespace BRAVIRA.Observer
{
    public class PaymentRequiredObserver
    {
        private static PaymentRequiredObserver instance;

        public static PaymentRequiredObserver Instance
        {
            get
            {
                return instance = instance ?? new PaymentRequiredObserver();
            }
        }

        public event EventHandler ShowPaymentRequired;

        public void OnShowPaymentRequired(EventArgs e)
        {
            // When nothing has subscribed, the call does nothing.
            if (this.ShowPaymentRequired != null)
                this.ShowPaymentRequired(this, e);
        }
    }
}
