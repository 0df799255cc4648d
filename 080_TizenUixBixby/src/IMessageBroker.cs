/*
 * Sends one outgoing message text, returns whether it succeeded, and can be disposed.
 */
using System;

namespace Tizen.Uix.Bixby
{
    internal interface IMessageBroker : IDisposable
    {
        bool Send(string message);
    }
}
