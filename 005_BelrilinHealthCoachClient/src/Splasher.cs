/*
 * Holds one shared splash window for the whole application: callers assign Splash, then ShowSplash
 * and CloseSplash act on it and do nothing while it is null. Closing only collapses the window and
 * disposes it when it implements IDisposable; the field keeps its reference.
 */
using System;
using System.Windows;

namespace Belrilin.HealthCoach.Client
{
    public static class Splasher
    {
        private static System.Windows.Window mSplash;

        public static Window Splash
        {
            get
            {
                return mSplash;
            }
            set
            {
                mSplash = value;
            }
        }

        public static void ShowSplash()
        {
            if (mSplash != null)
            {
                mSplash.Show();
            }
        }

        public static void CloseSplash()
        {

            if (mSplash != null)
            {
                mSplash.Visibility = Visibility.Collapsed;
                if (mSplash is IDisposable)
                    (mSplash as IDisposable).Dispose();
            }
        }
    }
}
