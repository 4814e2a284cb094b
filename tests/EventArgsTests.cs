/*
 * Checks when event args proxies free the native args they were given. For message-box args,
 * Dispose frees the args only when the proxy was built as owning them. For every other kind, a
 * subclass records each call to ReleaseUnmanagedResources, with its disposing flag and whether the
 * args were still held. The test then checks that this derived release runs exactly once and
 * before the base frees the owned args, both through Dispose and through the finalizer. s_args and
 * s_calls are static state shared by all cases, so each case sets them afresh before it makes a
 * proxy.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Autodesk.Revit.Proxy.DB.Events;
using Autodesk.Revit.Proxy.UI.Events;
using Xunit;

namespace Program.Tests
{
    public unsafe class EventArgsTests
    {
        /// <summary>
        /// Finds both the protected finalizer and the base's protected two-argument constructor.
        /// </summary>
        private const BindingFlags Instance = BindingFlags.NonPublic | BindingFlags.Instance;

        private static readonly List<string> s_calls = new List<string>();

        /// <summary>
        /// Holds the args the current proxy is to own. Plant and the three constructors below read
        /// it, so it must be set before make() runs.
        /// </summary>
        private static void* s_args;

        [Fact]
        public void MessageBoxShowingArgsReleaseTheirNativeArgsOnlyWhenTheyOwnThem()
        {
            // A null value stands for the constructor without the flag, which must behave like one
            // given false.
            foreach (bool? owned in new bool?[] { true, false, null })
            {
                MessageBoxShowingEventArgs* args = (MessageBoxShowingEventArgs*)Module1.@new(8ul);
                MessageBoxShowingEventArgsProxy proxy = owned.HasValue
                    ? new MessageBoxShowingEventArgsProxy(args, owned.Value)
                    : new MessageBoxShowingEventArgsProxy(args);
                proxy.Dispose();
                // The host must still hold the args exactly when the proxy did not own them. Only
                // the true case frees them.
                Assert.True(HostApplication.Holds(args) == (owned != true), "owned: " + owned);
                // Args that the proxy did not free are freed here, with the size they were
                // allocated with.
                if (owned != true)
                    Module1.delete(args, 8ul);
            }
        }

        [Fact]
        public void EveryEventArgsKindReleasesItselfThenItsBaseOnceOnDisposeAndFinalize()
        {
            // The first eight kinds are built without args, and Plant then gives each of them
            // owned args. The last three pass s_args as owned to their own base constructor.
            Func<RevitAPISingleEventArgsProxy>[] kinds =
            {
                () => Plant(new Idling()), () => Plant(new FocusChanged()), () => Plant(new VisibilityChanged()),
                () => Plant(new ThemeChanged()), () => Plant(new RecentPinChanged()), () => Plant(new InterfaceOptionsChanged()),
                () => Plant(new VisibilityOptionsChanged()), () => Plant(new OptionsDialog()),
                () => new DialogBox(), () => new MessageBox(), () => new TaskDialog(),
            };
            // Each kind is checked twice: once through Dispose and once through the finalizer.
            foreach (bool finalizing in new[] { false, true })
            {
                foreach (Func<RevitAPISingleEventArgsProxy> make in kinds)
                {
                    s_args = Module1.@new(8ul);
                    s_calls.Clear();
                    RevitAPISingleEventArgsProxy proxy = make();
                    if (finalizing)
                    {
                        // The finalizer, run now as the GC would.
                        proxy.GetType().GetMethod("Finalize", Instance).Invoke(proxy, null);
                        // The finalizer has already run by hand here. Suppressing it stops the GC
                        // from running it again and adding a stray record to s_calls during a
                        // later case.
                        GC.SuppressFinalize(proxy);
                    }
                    else
                    {
                        proxy.Dispose();
                    }
                    string kind = proxy.GetType().Name;
                    // There must be exactly one record: the derived release, with disposing true
                    // for Dispose and false for the finalizer, made while the args were still
                    // held. For example, Idling disposed gives "Idling True, args still held".
                    Assert.Equal(new[] { kind + " " + !finalizing + ", args still held" }, s_calls);
                    // After the derived release, the base must have freed the owned args.
                    Assert.False(HostApplication.Holds(s_args), kind + ": the base did not release the owned args");
                }
            }
        }

        private static void Record(object proxy, bool disposing)
        {
            // Notes, at the moment of the call, whether the base has already freed s_args.
            s_calls.Add(proxy.GetType().Name + " " + disposing + (HostApplication.Holds(s_args) ? ", args still held" : ", args gone"));
        }

        /// <summary>
        /// These kinds have no constructor taking native args: give their base owned args, as the
        /// host's side does when it raises the event.
        /// </summary>
        private static RevitAPISingleEventArgsProxy Plant(RevitAPISingleEventArgsProxy proxy)
        {
            // Runs the base constructor a second time on the object that already exists, setting
            // its native pointer to s_args and its owned flag to true.
            typeof(RevitAPISingleEventArgsProxy).GetConstructor(Instance, null, new[] { typeof(void*), typeof(bool) }, null)
                .Invoke(proxy, new object[] { (IntPtr)s_args, true });
            return proxy;
        }

        private sealed class Idling : IdlingEventArgsProxy
        {
            /// <summary>
            /// The release step is replaced by a record, so these checks see only the order and
            /// number of calls.
            /// </summary>
            internal override void ReleaseUnmanagedResources(bool disposing) => Record(this, disposing);
        }

        private sealed class FocusChanged : DockableFrameFocusChangedEventArgsProxy
        {
            internal override void ReleaseUnmanagedResources(bool disposing) => Record(this, disposing);
        }

        private sealed class VisibilityChanged : DockableFrameVisibilityChangedEventArgsProxy
        {
            internal override void ReleaseUnmanagedResources(bool disposing) => Record(this, disposing);
        }

        private sealed class ThemeChanged : ThemeChangedEventArgsProxy
        {
            internal override void ReleaseUnmanagedResources(bool disposing) => Record(this, disposing);
        }

        private sealed class RecentPinChanged : RecentPinStatusChangedEventArgsProxy
        {
            internal override void ReleaseUnmanagedResources(bool disposing) => Record(this, disposing);
        }

        private sealed class InterfaceOptionsChanged : UserInterfaceOptionsChangedEventArgsProxy
        {
            internal override void ReleaseUnmanagedResources(bool disposing) => Record(this, disposing);
        }

        private sealed class VisibilityOptionsChanged : ProjectVisibilityOptionsChangedEventArgsProxy
        {
            internal override void ReleaseUnmanagedResources(bool disposing) => Record(this, disposing);
        }

        private sealed class OptionsDialog : DisplayingOptionsDialogEventArgsProxy
        {
            internal override void ReleaseUnmanagedResources(bool disposing) => Record(this, disposing);
        }

        private sealed class DialogBox : DialogBoxShowingEventArgsProxy
        {
            /// <summary>
            /// These kinds accept owned args in their constructor, so they need no Plant.
            /// </summary>
            internal DialogBox() : base((DialogBoxShowingEventArgs*)s_args, true)
            {
            }

            internal override void ReleaseUnmanagedResources(bool disposing) => Record(this, disposing);
        }

        private sealed class MessageBox : MessageBoxShowingEventArgsProxy
        {
            internal MessageBox() : base((MessageBoxShowingEventArgs*)s_args, true)
            {
            }

            internal override void ReleaseUnmanagedResources(bool disposing) => Record(this, disposing);
        }

        private sealed class TaskDialog : TaskDialogShowingEventArgsProxy
        {
            internal TaskDialog() : base((TaskDialogShowingEventArgs*)s_args, true)
            {
            }

            internal override void ReleaseUnmanagedResources(bool disposing) => Record(this, disposing);
        }
    }
}
