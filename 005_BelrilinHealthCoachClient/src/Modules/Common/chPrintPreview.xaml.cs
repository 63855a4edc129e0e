/*
 * Shows a window for previewing the report document held by App.printPreviewDialog, from which it
 * can be printed or saved as PDF. On load it copies the stored font sizes into application-wide
 * resources. On closing it calls the main window's size-change handler. The PDF button asks for a
 * file and exports the rich text document through Telerik's PDF provider.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Windows;
using Belrilin.HealthCoach.Core;
using Telerik.Windows.Documents.FormatProviders.Pdf;

namespace Belrilin.HealthCoach.Client.Modules.Common
{
    /// <summary>
    /// Interaction logic for chPrintPreview.xaml
    /// </summary>
    public partial class chPrintPreview : Window
    {
        public chPrintPreview()
        {
            Owner = Application.Current.MainWindow;
            InitializeComponent();
            this.Loaded += new RoutedEventHandler(chPrintPreview_Loaded);
        }

        void chPrintPreview_Loaded(object sender, RoutedEventArgs e)
        {
            object _fontSizeSmall = GeneralDeclaration.FontSizeSmall1;
            object _fontSizeMedium = GeneralDeclaration.FontSizeMedium1;
            object _fontSizeBig = GeneralDeclaration.FontSizeBig1;

            // These resource keys belong to the application, not this window, so the new sizes
            // apply anywhere the keys are looked up.
            Application.Current.Resources["FontSizeSmall"] = _fontSizeSmall;
            Application.Current.Resources["FontSizeMedium"] = _fontSizeMedium;
            Application.Current.Resources["FontSizeBig"] = _fontSizeBig;
        }

        void chPrintPreview_Closing(object sender, CancelEventArgs e)
        {            
            // Both arguments are null here, so the main window's handler must not rely on sender
            // or event args.
            App.mainWindow.UserControl_SizeChanged(null, null);
        }

        void btnPrint_Click(object sender, RoutedEventArgs e)
        {
            // The document in App.printPreviewDialog's RadRichTextBox1 is printed in Telerik's
            // legacy print mode, with "MyDocument" passed as the print job name.
            App.printPreviewDialog.RadRichTextBox1.Print("MyDocument", Telerik.Windows.Documents.UI.PrintMode.LegacyMode);
        }

        void btnClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        void btnPDF_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                System.Windows.Forms.SaveFileDialog saveFileDialog1 = new System.Windows.Forms.SaveFileDialog();
                saveFileDialog1.DefaultExt = "*.pdf";
                saveFileDialog1.Filter = "Adobe PDF Document (*.pdf)|*.pdf";
                saveFileDialog1.ShowDialog();

                PdfFormatProvider provider = new PdfFormatProvider();
                // Inline and floating UI containers in the document are both laid out horizontally
                // in the PDF.
                provider.ExportSettings = new PdfExportSettings { InlineUIContainersExportMode = PdfInlineUIContainersExportMode.ExportAllHorizontally, FloatingUIContainersExportMode = PdfInlineUIContainersExportMode.ExportAllHorizontally };
                // OpenFile opens the path chosen in the dialog. The using block closes the stream
                // once the export finishes.
                using (Stream output = saveFileDialog1.OpenFile())
                {
                    provider.Export(App.printPreviewDialog.RadRichTextBox1.Document, output);
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
