/*
 * Wraps WinForms message boxes so every prompt uses the application title as its caption, with a
 * fixed button, icon and default-button set for each kind of message. The title is copied from
 * GeneralDeclaration when the class is first used, and each dialog reads this field at the moment
 * it is shown.
 */
using System;
using System.Windows.Forms;

namespace Belrilin.HealthCoach.Core
{
    public static class clsShowMsg
    {
        /// <summary>
        /// Public and mutable, so reassigning it changes the caption of every later dialog.
        /// </summary>
        public static string applicationTitle = GeneralDeclaration.applicationTitle;
        /// <summary>
        /// Holds only the most recent yes/no answer; no other method reads it.
        /// </summary>
        static DialogResult dlgResVal;
        /// <summary>Show YES/NO Message</summary>
        /// <param name="strMsgVal">String Message Value</param>
        /// <returns>YES (1)/NO (0)</returns>
        public static Boolean ShowYesNoMsg(String strMsgVal)
        {
            // Button2 makes No the default, so pressing Enter returns false.
            dlgResVal =  System.Windows.Forms.MessageBox.Show(strMsgVal, clsShowMsg.applicationTitle, 
                MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2);
            // Every result other than Yes maps to false.
            if (dlgResVal == DialogResult.Yes)
                return true;
            else
                return false;
        }

        /// <summary>Show OK Message</summary>
        /// <param name="strMsgVal">String Message Value</param>        
        public static void ShowOkMsg(String strMsgVal)
        {
            // With only OK offered, the returned result carries no choice and is discarded.
            System.Windows.Forms.MessageBox.Show(strMsgVal, clsShowMsg.applicationTitle, MessageBoxButtons.OK,
                MessageBoxIcon.Information);
        }

        /// <summary>Show Warning Message</summary>
        /// <param name="strMsgVal">String Message Value</param>        
        public static void ShowWarningMsg(String strMsgVal)
        {
            System.Windows.Forms.MessageBox.Show(strMsgVal, clsShowMsg.applicationTitle, MessageBoxButtons.OK,
                MessageBoxIcon.Warning);
        }

        /// <summary>Show Error Message</summary>
        /// <param name="strMsgVal">String Message Value</param> 
        public static void ShowErrorMsg(String strMsgVal)
        {
            // Same shape as the warning box, differing only in the Error icon.
            System.Windows.Forms.MessageBox.Show(strMsgVal, clsShowMsg.applicationTitle, MessageBoxButtons.OK,
                MessageBoxIcon.Error);
        }

        /// <summary>Show YES/NO/Cancel Message</summary>
        /// <param name="strMsgVal">String Message Value</param>
        /// <returns>YesNoCancel Result</returns>
        public static DialogResult ShowYesNoCancelMsg(String strMsgVal)
        {
            // Unlike ShowYesNoMsg, Yes is the default here, and the raw result is returned so
            // callers can tell Cancel from No.
            return System.Windows.Forms.MessageBox.Show(strMsgVal, clsShowMsg.applicationTitle, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Information, MessageBoxDefaultButton.Button1);
        }
    }
}
