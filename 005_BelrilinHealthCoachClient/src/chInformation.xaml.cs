using System;
using System.Windows;

namespace Belrilin.HealthCoach.Client
{
    /// <summary>
    /// The W.H.O. blood pressure grades, with the limits HelperMethods.GetWHOGrade applies.
    /// </summary>
    public partial class chInformation : Window
    {
        public chInformation()
        {
            InitializeComponent();
            try
            {
                this.Owner = Application.Current.MainWindow;
            }
            catch (Exception)
            {
            }
        }
    }
}
