/*
 * Gives derived contexts lazy setup, teardown and disposal around two abstract hooks. Subclasses
 * call AssertIsInitialized before doing work. Dispose undoes the setup only if it actually
 * happened and then marks the object disposed.
 */
using System;

namespace com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.RONGTA.Contexts {
    public abstract class AbstractDisposableContext : IDisposable {

        protected abstract void PerformInitialization();
        protected abstract void PerformDeinitialization();

        protected virtual bool IsInitialized { get; set; }
        /// <summary>
        /// The flag is set only after PerformInitialization returns. If initialization throws, the
        /// next call tries again.
        /// </summary>
        protected virtual void AssertIsInitialized() {
            if (!IsInitialized) {
                PerformInitialization();
                IsInitialized = true;
            }
        }

        protected virtual void AssertIsDeinitialized() {
            if (IsInitialized) {
                PerformDeinitialization();
                IsInitialized = false;
            }
        }

        protected virtual bool IsDisposed { get; set; }
        /// <summary>
        /// Nothing in this class calls this, so members that must refuse work after disposal have
        /// to call it themselves.
        /// </summary>
        protected virtual void AssertIsNotDisposed() {
            if (IsDisposed) {
                throw new ObjectDisposedException(GetType().FullName);
            }
        }

        /// <summary>
        /// Calling Dispose a second time does nothing. If PerformDeinitialization throws, both
        /// flags stay as they were, so a later Dispose call will try the teardown again.
        /// </summary>
        public virtual void Dispose() {
            if (!IsDisposed) {
                AssertIsDeinitialized();
                IsDisposed = true;
            }
        }
    }
}
