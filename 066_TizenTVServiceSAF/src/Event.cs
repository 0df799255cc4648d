/*
 * Declares delegate types for property changes, generic SAF events, task completion and an untyped
 * single-argument handler.
 */
using System.ComponentModel;
using System.Threading.Tasks;

namespace Tizen.TV.Service.SAF
{
    public delegate void PropertyChangedEventHandler(object sender, PropertyChangedEventArgs e);

    public delegate void SAFEventHandler<TEventArgs>(object sender, TEventArgs e);

    public delegate void TaskFinish(Task task);

    public delegate void _EventHandler(object para);
}
