/*
 * Wraps RestSharp's callback-based ExecuteAsync in awaitable tasks and adds application
 * identification headers to each request first. Both overloads follow the same path: add the
 * headers, start the call, then complete the task from the callback.
 */
using System.Threading.Tasks;
using RestSharp;

namespace BRAVIRA.Doklad
{
    public static class RestSharpExtensions
    {
        public static Task<IRestResponse> ExecuteAwait(this IRestClient client, RestRequest request)
        {
            var taskCompletionSource = new TaskCompletionSource<IRestResponse>();

            // The headers must be added before ExecuteAsync starts, or they would not be part of
            // the request that is sent.
            AddApplicationIdentificationIntoRequest(request);

            client.ExecuteAsync(request,
                (response, asyncHandle) =>
                {
                    // Only a response carrying an ErrorException faults the task. A response whose
                    // HTTP status signals an error still completes normally, so callers must check
                    // the status themselves. A null response completes the task with null.
                    if (response != null && response.ErrorException != null)
                    {
                        // TrySet is used so that a second callback would be ignored rather than
                        // throw.
                        taskCompletionSource.TrySetException(response.ErrorException);
                        return;
                    }
                    taskCompletionSource.TrySetResult(response);
                });

            return taskCompletionSource.Task;
        }

        private static void AddApplicationIdentificationIntoRequest(RestRequest request)
        {
            request.AddParameter("X-App", "SampleApp", ParameterType.HttpHeader);
            request.AddParameter("X-App-Version", "4001", ParameterType.HttpHeader);
            request.AddParameter("pelsaraClientToken", "<CLIENT_TOKEN>", ParameterType.HttpHeader);
        }

        public static Task<IRestResponse<T>> ExecuteAwait<T>(this IRestClient client, RestRequest request)
        {
            var taskCompletionSource = new TaskCompletionSource<IRestResponse<T>>();
            AddApplicationIdentificationIntoRequest(request);

            // Works like the non-generic overload, but RestSharp also deserializes the body into T
            // before the callback runs.
            client.ExecuteAsync<T>(request,
                (response, asyncHandle) =>
                {
                    if (response != null && response.ErrorException != null)
                    {
                        taskCompletionSource.TrySetException(response.ErrorException);
                        return;
                    }
                    taskCompletionSource.TrySetResult(response);
                });

            return taskCompletionSource.Task;
        }
    }
}
