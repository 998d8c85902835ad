/*
 * Runs the setup action on construction and the release action on Dispose, bracketing a using
 * block.
 */
using System;

namespace EllaVan.CommonHelper
{
    public class AcquiredFuncInvocation : IDisposable
    {
        public AcquiredFuncInvocation(Action initializeFunc, Action releaseFunc)
        {
            InitializeFunc = initializeFunc;
            ReleaseFunc = releaseFunc;
            // A throwing initializer leaves no instance, so release never runs.
            InitializeFunc();
        }

        public void Dispose()
        {
            ReleaseFunc();
        }

        private Action InitializeFunc { get; set; }
        private Action ReleaseFunc { get; set; }
    }
}
