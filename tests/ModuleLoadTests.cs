/*
 * Exercises the module's load and unload code through Module1's internal state. It covers the
 * counters and progress flags left by a finished load, the messages and nested failures of a
 * failed load, and the unload event that runs the exit lists and uninitializes only at the last
 * load. It also covers the state lock, which counts its holders. The tests change shared static
 * state, such as the handler list, the counters and the exit lists, and put it back in finally
 * blocks, because later tests and the process's own unload depend on it.
 */
using System;
using System.Linq;
using NativeModule;
using Xunit;
using Exception = System.Exception;

namespace Program.Tests
{
    public unsafe class ModuleLoadTests
    {
        /// <summary>
        /// The exact message that a load reports when registering for unload events fails,
        /// including its trailing newline.
        /// </summary>
        private const string Registration = "The C++ module failed to load during registration for the unload events.\n";

        /// <summary>
        /// Each exit entry appends a letter, so the string shows the order in which a list ran.
        /// </summary>
        private static string s_ran = "";
        /// <summary>
        /// A single instance, so the test can check by reference that the nested failure is this
        /// exception.
        /// </summary>
        private static readonly Exception s_exitFailure = new System.InvalidOperationException("exit entry");

        private static void RanA() => s_ran += "a";
        private static void RanB() => s_ran += "b";
        private static void Throws() => throw s_exitFailure;

        // Appends an encoded entry to an exit list whose encoded end pointer is in end.
        private static void AddExit(ref void* end, delegate*<void> entry)
        {
            // The end pointer is kept encoded, so it is decoded before writing. The entry is
            // stored encoded, and the new end, one slot further on, is encoded again. No size is
            // checked here, so the list must have been set up beforehand.
            void** last = (void**)Module1.DecodePointer(end);
            *last = Module1.EncodePointer((void*)entry);
            end = Module1.EncodePointer(last + 1);
        }

        // Runs a load whose unload registration fails, as a broken handler list makes it.
        private static Exception FailLoad()
        {
            // Saves the handler list so it can be put back. Setting it to null makes the
            // registration fail with the NullReferenceException asserted below.
            ModuleUninitializer handlers = ModuleUninitializer._ModuleUninitializer;
            LanguageSupport support = default;
            Module1.AllocateHandle(&support);
            ModuleUninitializer._ModuleUninitializer = null;
            try
            {
                Module1.InitializeModuleLoad(&support);
                return null;
            }
            catch (Exception e)
            {
                // The failure happened after registration had started but before it finished.
                Assert.Equal(Progress.Started, Module1._unloadRegistrationProgress);
                return e;
            }
            finally
            {
                ModuleUninitializer._ModuleUninitializer = handlers;
                // Marks registration finished again, so later tests and the real unload see a
                // completed load.
                Module1._unloadRegistrationProgress = Progress.Finished;
                Module1.FreeHandle(&support);
            }
        }

        [Fact]
        public void LoadedAssemblyHasItsModuleInitializedAndItsUnloadHandlerRegistered()
        {
            // The test assembly's own load initialized the module once and finished both phases.
            Assert.True(Module1.IsInitialized());
            Assert.True(Module1._isInitialized);
            Assert.Equal(1, Module1._initState);
            Assert.Equal(1, Module1._loadCount);
            Assert.Equal(Progress.Finished, Module1._defaultAppDomainProgress);
            Assert.Equal(Progress.Finished, Module1._unloadRegistrationProgress);
            // Exactly one handler on the uninitializer list is OnUnloadEvent.
            Assert.Single(ModuleUninitializer._ModuleUninitializer.OfType<EventHandler>(),
                h => h.Method.Name == nameof(Module1.OnUnloadEvent));
        }

        [Fact]
        public void FailingPhaseGivesBackTheCountAndReportsItsMessageOrTheNestedFailure()
        {
            LanguageSupport support = default;
            Module1.AllocateHandle(&support);
            // After this phase runs, the handle's message names the default app-domain phase.
            Module1.InitializeDefaultAppDomain(&support);
            Assert.Equal("The C++ module failed to load while attempting to initialize the default appdomain.\n",
                Module1.GetErrorMessage((LoadMessageHandle*)&support));
            Module1.FreeHandle(&support);

            // A failed load must give back the load count it took, whatever the failure.
            int count = Module1._loadCount;
            Exception failure = FailLoad();
            Assert.IsType<ModuleLoadException>(failure);
            Assert.Equal(Registration, failure.Message);
            // The inner exception is the one raised by the null handler list.
            Assert.IsType<NullReferenceException>(failure.InnerException);
            Assert.Equal(count, Module1._loadCount);

            // Giving the count back runs the app-domain exit list; an entry that throws there
            // becomes the nested failure, and the list is still freed with its lock count.
            Module1._initatexit_app_domain();
            AddExit(ref Module1.__onexitend_app_domain, &Throws);
            var nested = Assert.IsType<ModuleLoadExceptionHandlerException>(FailLoad());
            // The outer exception carries the fixed nested message. It keeps the load failure as
            // its inner exception and the exit entry's exception as its NestedException.
            Assert.Equal(ModuleLoadException.Nested, nested.Message);
            Assert.IsType<NullReferenceException>(nested.InnerException);
            Assert.Same(s_exitFailure, nested.NestedException);
            Assert.Equal(count, Module1._loadCount);
            Assert.Equal(0ul, Module1.__exit_list_size_app_domain);
            Assert.Null(Module1.GetStateLockObject());
        }

        [Fact]
        public void UnloadEventActsOnceAndUninitializesOnlyWhenTheLastLoadLetsGo()
        {
            // Saves the counters this test overwrites, so the finally block can restore them.
            int initState = Module1._initState, pending = Module1._pendingExitCode, count = Module1._loadCount;
            bool initialized = Module1._moduleInitialized;
            s_ran = "";
            try
            {
                Module1._initatexit_app_domain();
                // Setting up the process exit list returns 1. Both lists then report a size of 32.
                Assert.Equal(1, Module1._initatexit_m());
                Assert.Equal(32ul, Module1.__exit_list_size);
                Assert.Equal(32ul, Module1.__exit_list_size_app_domain);
                // Adds a then b to the app-domain list, and a to the process list.
                AddExit(ref Module1.__onexitend_app_domain, &RanA);
                AddExit(ref Module1.__onexitend_app_domain, &RanB);
                AddExit(ref Module1.__onexitend_m, &RanA);

                // With _initState at 0, the unload event runs no entry at all.
                Module1._initState = 0;
                Module1.OnUnloadEvent(null, EventArgs.Empty);
                Assert.Equal("", s_ran);

                // With two loads, the first event runs the app-domain list last-added first,
                // giving "ba", and lowers the count from 2 to 1. The second event changes nothing,
                // as the asserts that follow show.
                Module1._initState = 1;
                Module1._loadCount = 2;
                Module1.OnUnloadEvent(null, EventArgs.Empty);
                Module1.OnUnloadEvent(null, EventArgs.Empty);
                Assert.Equal("ba", s_ran);
                Assert.Equal(1, Module1._loadCount);
                Assert.True(Module1.IsInitialized());
                Assert.Equal(32ul, Module1.__exit_list_size);

                // With _pendingExitCode set back to 0, the next event drops the count to 0. It
                // runs the process list ("a"), uninitializes, empties that list and frees the lock
                // object.
                Module1._pendingExitCode = 0;
                Module1.OnUnloadEvent(null, EventArgs.Empty);
                Assert.Equal("baa", s_ran);
                Assert.Equal(0, Module1._loadCount);
                Assert.False(Module1.IsInitialized());
                Assert.Equal(0ul, Module1.__exit_list_size);
                Assert.Null(Module1.GetStateLockObject());
            }
            finally
            {
                // Runs even when an assert fails, so the exit lists and counters this test set up
                // do not reach later tests or the real unload.
                Module1._app_exit_callback();
                Module1._exit_callback();
                Module1._initState = initState;
                Module1._pendingExitCode = pending;
                Module1._loadCount = count;
                Module1._moduleInitialized = initialized;
            }
        }

        [Fact]
        public void StateLockCountsItsHoldersAndFreesTheLockObjectAtZero()
        {
            try
            {
                // There is no lock object before the first holder, so entering fails.
                Assert.False(Module1.TryEnterStateLock());
                // The first holder reports true, and a second holder brings the count to 2.
                Assert.True(Module1.IncrementAndCheck());
                Module1.IncrementStateRef();
                Assert.Equal(2, Module1._exitCount);
                object lockObject = Module1.GetStateLockObject();

                Assert.True(Module1.TryEnterStateLock());
                Assert.True(System.Threading.Monitor.IsEntered(lockObject));
                Assert.True(Module1.TryExitStateLock());
                Assert.False(System.Threading.Monitor.IsEntered(lockObject));

                // The lock object stays while any holder remains. At zero it is freed, and exiting
                // then reports false.
                Module1.DecrementStateRef();
                Assert.Same(lockObject, Module1.GetStateLockObject());
                Module1.DecrementStateRef();
                Assert.Equal(0, Module1._exitCount);
                Assert.Null(Module1.GetStateLockObject());
                Assert.False(Module1.TryExitStateLock());
            }
            finally
            {
                // Resets the count and frees the lock handle even if an assert failed, so other
                // tests start with no holders.
                Module1._exitCount = 0;
                Module1.FreeStateLockHandle();
            }
        }
    }
}
