/*
 * Declares a Task-returning delegate taking ImportCompletedEventArgs, so handlers can be awaited.
 */
using System.Threading.Tasks;

namespace Velsara.Pohoda
{
    public delegate Task CompletEvent(ImportCompletedEventArgs eventArgs);
}
