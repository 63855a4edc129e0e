/*
 * Shows a progress window whose bar creeps forward on its own until the work finishes or the bar
 * fills. A half-second timer, started in the constructor, adds one per tick. Callers can set the
 * value directly or call stopTimer to fill the bar. Once the bar reaches its maximum, a
 * data-transfer window ends the header's worker, and any other window stops its timer.
 */
#pragma warning disable 1591

namespace Belrilin.HealthCoach.Client
{
    using System.Windows.Forms;
    using Belrilin.HealthCoach.Core;
    using Belrilin.HealthCoach.Core.Enums;

    public partial class chDataTransferProgress
    {
        private double value;
        private System.Windows.Forms.Timer timerDataTransfer;
        public TransferWindowOwner windowInitiator = TransferWindowOwner.ExcelExport;
        public chDataTransferProgress()
        {
            this.Owner = System.Windows.Application.Current.MainWindow;
            InitializeComponent();
            Loaded += chDataTransferProgress_Loaded;
            this.pbDataTransfer.Value = this.value = 0;
            timerDataTransfer = new System.Windows.Forms.Timer();
            timerDataTransfer.Interval = 500;
            this.startTimer();
            timerDataTransfer.Tick += new System.EventHandler(timerDataTransfer_Tick);
        }

        void chDataTransferProgress_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            Title = GeneralDeclaration.applicationTitle;
        }

        void timerDataTransfer_Tick(object sender, System.EventArgs e)
        {
            // With a 500 ms interval and a maximum of 100, the bar fills after 100 ticks, about 50
            // seconds.
            value++;
            setLocalValue(value);
        }

        public void startTimer()
        {
            this.timerDataTransfer.Start();
        }

        public void stopTimer()
        {
            // Writes Value directly rather than through setLocalValue, so the maximum handling
            // does not run here.
            this.pbDataTransfer.SetValue(System.Windows.Controls.Primitives.RangeBase.ValueProperty, this.pbDataTransfer.Maximum);
            this.timerDataTransfer.Stop();
        }

        public void SetProgressBarValue(double thisValue)
        {
            this.value = thisValue;
            setLocalValue(value);
        }

        private void setLocalValue(double value)
        {
            pbDataTransfer.SetValue(System.Windows.Controls.Primitives.RangeBase.ValueProperty, value);
            // RangeBase caps Value at Maximum, so once the field passes it, this check stays true
            // on every later tick.
            if (this.pbDataTransfer.Value == this.pbDataTransfer.Maximum)
            {
                if (windowInitiator == TransferWindowOwner.DataTransfer)
                {
                    App.ucHeader.dataTransferWorker.Dispose();
                    // The third argument marks the run as cancelled.
                    App.ucHeader.dataTransferWorker_RunWorkerCompleted(new object(),
                        new System.ComponentModel.RunWorkerCompletedEventArgs(new object(), null, true));
                }
                else
                {
                    this.timerDataTransfer.Stop();
                }
            }
        }      
    }
}
#pragma warning restore 1591
