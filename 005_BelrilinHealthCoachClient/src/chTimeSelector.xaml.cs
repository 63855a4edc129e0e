/*
 * A modal dialog for choosing which glucose time blocks a search covers. It works with the shared
 * static list GeneralDeclaration.glucoseSearchTimeSlots. On load, each checkbox whose block is in
 * that list is ticked. On search, the list is rebuilt from the ticked boxes, the dialog closes,
 * and OnSearch is raised. Subscribers then read the updated list from the shared state.
 */
using System;
using System.Linq;
using System.Windows;
using Telerik.Windows.Controls;
using System.Windows.Controls;
using Belrilin.HealthCoach.Core.Enums;
using Belrilin.HealthCoach.Core;

namespace Belrilin.HealthCoach.Client
{
    public partial class chTimeSelector : Window
    {
         public chTimeSelector()
        {
            // The owner is the application's main window, taken when the dialog is constructed.
            Owner = Application.Current.MainWindow;
            InitializeComponent();
            Loaded += new RoutedEventHandler(chTimeSelector_Loaded);
        }   

        void chTimeSelector_Loaded(object sender, RoutedEventArgs e)
        {
            FillSearchCriteria();
        }

        private void FillSearchCriteria()
        {
            // This only ticks boxes. A box whose block is not in the list keeps the state it
            // already has. Duplicate entries in the list simply tick the same box again.
            if (GeneralDeclaration.glucoseSearchTimeSlots.Contains(GlucoseTimeBlocks.Pre_Breakfast)) chkPreBreakfast.IsChecked = true;
            if (GeneralDeclaration.glucoseSearchTimeSlots.Contains(GlucoseTimeBlocks.Post_Breakfast)) chkPostBreakfast.IsChecked = true;
            if (GeneralDeclaration.glucoseSearchTimeSlots.Contains(GlucoseTimeBlocks.Pre_Lunch)) chkPreLunch.IsChecked = true;
            if (GeneralDeclaration.glucoseSearchTimeSlots.Contains(GlucoseTimeBlocks.Post_Lunch)) chkPostLunch.IsChecked = true;
            if (GeneralDeclaration.glucoseSearchTimeSlots.Contains(GlucoseTimeBlocks.Pre_Dinner)) chkPreDinner.IsChecked = true;
            if (GeneralDeclaration.glucoseSearchTimeSlots.Contains(GlucoseTimeBlocks.Post_Dinner)) chkPostDinner.IsChecked = true;
            if (GeneralDeclaration.glucoseSearchTimeSlots.Contains(GlucoseTimeBlocks.Bedtime)) chkBedTime.IsChecked = true;      
        }

        // new event created, so that it will be raised on search button click
        public event RoutedEventHandler OnSearch;

        private void btnSearch_Click(object sender, RoutedEventArgs e)
        {
            // Clearing first makes the list hold exactly the ticked blocks, in checkbox order. If
            // no box is ticked, the list is left empty.
            GeneralDeclaration.glucoseSearchTimeSlots.Clear();
            if (chkPreBreakfast.IsChecked == true) GeneralDeclaration.glucoseSearchTimeSlots.Add(GlucoseTimeBlocks.Pre_Breakfast);
            if (chkPostBreakfast.IsChecked == true) GeneralDeclaration.glucoseSearchTimeSlots.Add(GlucoseTimeBlocks.Post_Breakfast);
            if (chkPreLunch.IsChecked == true) GeneralDeclaration.glucoseSearchTimeSlots.Add(GlucoseTimeBlocks.Pre_Lunch);
            if (chkPostLunch.IsChecked == true) GeneralDeclaration.glucoseSearchTimeSlots.Add(GlucoseTimeBlocks.Post_Lunch);
            if (chkPreDinner.IsChecked == true) GeneralDeclaration.glucoseSearchTimeSlots.Add(GlucoseTimeBlocks.Pre_Dinner);
            if (chkPostDinner.IsChecked == true) GeneralDeclaration.glucoseSearchTimeSlots.Add(GlucoseTimeBlocks.Post_Dinner);
            if (chkBedTime.IsChecked == true) GeneralDeclaration.glucoseSearchTimeSlots.Add(GlucoseTimeBlocks.Bedtime);

            // Search also sets DialogResult to false, which closes a dialog shown with ShowDialog.
            // Callers learn that a search happened only through OnSearch, not through the result.
            this.DialogResult = false;

            // Subscribers receive a null sender and null arguments, so they must take everything
            // they need from GeneralDeclaration.
            if (OnSearch != null)
                OnSearch(null, null);
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        { 
            // Cancel closes the dialog without touching the shared time-slot list.
            this.DialogResult = false;
        }
    }
}
