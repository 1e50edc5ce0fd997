/*
 * Castle DynamicProxy interceptor for methods that return Task<T>. Intercept reads T from the
 * return type and calls the generic InterceptAsync through reflection. InterceptAsync runs the
 * call and blocks until its task finishes. An ApplicationException is traced and swallowed, and
 * the caller receives a completed task holding default(T). A payment-required failure also raises
 * the shared observer's event.
 */
using System;
using System.Diagnostics;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Threading.Tasks;
using Castle.DynamicProxy;
using BRAVIRA.Observer;

namespace BRAVIRA.RESTApi
{
    public class RestApiInterceptor : IInterceptor
    {
        public static PaymentRequiredObserver PaymentRequiredObserver { get; set; }
  
        public void Intercept(IInvocation invocation)
        {
            // Requires a generic return type: for a plain Task or void there are no generic
            // arguments, and indexing [0] throws.
            var resultType = invocation.Method.ReturnType.GetGenericArguments()[0];
            try
            {
                GetType().GetMethod("InterceptAsync").MakeGenericMethod(resultType).Invoke(this, new object[] { invocation });
            }
            catch (TargetInvocationException exception)
            {
                // A failure that InterceptAsync lets through reaches the caller as it was thrown.
                ExceptionDispatchInfo.Capture(exception.InnerException).Throw();
            }
        }

        public void InterceptAsync<T>(IInvocation invocation)
        {
            try
            {
                // Waiting here makes a failed task throw inside this try. On success, the original
                // completed task stays the return value.
                invocation.Proceed();
                ((Task<T>)invocation.ReturnValue).GetAwaiter().GetResult();
            }
            catch (ApplicationException exception)
            {
                Trace.Write(exception.Message);

                var tcs = new TaskCompletionSource<T>();
                tcs.SetResult(default(T));
                invocation.ReturnValue = tcs.Task;

                if (exception.InnerException?.Message == "Response from API is PaymentRequired")
                {
                    // Stores the shared instance in the static property before raising its event.
                    PaymentRequiredObserver = PaymentRequiredObserver.Instance;
                    PaymentRequiredObserver.OnShowPaymentRequired(new EventArgs());
                }
            }
        }
    }
}
