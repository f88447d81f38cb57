/*
 * Extension methods that raise a plain or generic EventHandler and do nothing when the delegate is
 * null, because the null-conditional operator skips Invoke.
 */
using System;

namespace ObroLor.Net.Platform.Common.ExtensionMethods
{
    public static class EmEventHandler
    {
        public static void Handle(this EventHandler eventHandler, object sender, EventArgs eventArgs)
        {
            eventHandler?.Invoke(sender, eventArgs);
        }

        public static void Handle<T>(this EventHandler<T> eventHandler, object sender, T eventArgs)
        {
            eventHandler?.Invoke(sender, eventArgs);
        }
    }
}
