/*
 * Filters what users can type into WPF text boxes, one key or one piece of text at a time. The
 * four key handlers set `e.Handled` to true to swallow a key that is not allowed. The date and
 * decimal handlers choose which separator keys are allowed by comparing
 * `GeneralDeclaration.settings.Language` with the culture fields. The text checks return true to
 * refuse the input, the same sense as `Handled`. They build the would-be text from the box plus
 * the incoming text, share `AreAllValidChars`, and turn any parse exception into a refusal.
 */
using System;
using System.Windows.Input;
using Belrilin.HealthCoach.Core;
using System.Windows.Controls;
using System.Text.RegularExpressions;

namespace Belrilin.HealthCoach.Client.HelperClasses
{
    /// <summary>
    /// This class contains valdations for different entities
    /// </summary>
    class GeneralValidations
    {

        /// <summary>
        /// This is used to validate the keys that user press on Date entries
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public static void ValidDateCharacters(object sender, KeyEventArgs e)
        {
            // `Key.NumPad0`–`NumPad9` and `Key.D0`–`D9` are contiguous enum ranges, so the range
            // tests cover both digit rows. Back and Tab are always let through so the user can
            // edit and leave the field. The only extra key allowed is the date separator for the
            // current language: `Divide` or `Oem2` for English, French, Italian and Spanish, and
            // `OemPeriod` or `Decimal` for German. For any other language only digits, Back and
            // Tab pass.
            if ((e.Key >= Key.NumPad0 && e.Key <= Key.NumPad9) || (e.Key >= Key.D0 && e.Key <= Key.D9) ||
                   e.Key == Key.Back || e.Key == Key.Tab || ((GeneralDeclaration.settings.Language.Equals(GeneralDeclaration.englishCulture, StringComparison.InvariantCultureIgnoreCase)) && (e.Key == Key.Divide || e.Key == Key.Oem2)) || ((GeneralDeclaration.settings.Language.Equals(GeneralDeclaration.germanCulture, StringComparison.InvariantCultureIgnoreCase)) && (e.Key == Key.OemPeriod || e.Key == Key.Decimal)) || ((GeneralDeclaration.settings.Language.Equals(GeneralDeclaration.frenchCulture, StringComparison.InvariantCultureIgnoreCase)) && (e.Key == Key.Divide || e.Key == Key.Oem2)) || ((GeneralDeclaration.settings.Language.Equals(GeneralDeclaration.italianCulture, StringComparison.InvariantCultureIgnoreCase)) && (e.Key == Key.Divide || e.Key == Key.Oem2)) || ((GeneralDeclaration.settings.Language.Equals(GeneralDeclaration.spanishCulture, StringComparison.InvariantCultureIgnoreCase)) && (e.Key == Key.Divide || e.Key == Key.Oem2))
                )
            {

                // Leaving `Handled` false lets the key reach the text box.
                e.Handled = false;
            }

            else
            {
                // Setting `Handled` to true stops the key from being entered.
                e.Handled = true;
            }
        }
        /// <summary>
        /// This is used To validate Time
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public static void ValidTimeCharacters(object sender, KeyEventArgs e)
        {
            // The allowed keys do not depend on the language. Besides digits, Back and Tab, it
            // lets through A, P and M and `Oem1`. It also lets through both Shift keys, because
            // pressing Shift on its own raises a key event that would otherwise be swallowed.
            if ((e.Key >= Key.NumPad0 && e.Key <= Key.NumPad9) || (e.Key >= Key.D0 && e.Key <= Key.D9) ||
                e.Key == Key.Back || e.Key == Key.Tab || e.Key == Key.P || e.Key == Key.M || e.Key == Key.A || e.Key == Key.Oem1 || e.Key == Key.LeftShift || e.Key == Key.RightShift)
            {
                e.Handled = false;
            }
            else
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// Ths is Used To Validate only Integer values
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public static void ValidNumbers(object sender, KeyEventArgs e)
        {
            // Only the two digit rows plus Back and Tab pass, so no sign or separator can be
            // typed.
            if ((e.Key >= Key.NumPad0 && e.Key <= Key.NumPad9) || (e.Key >= Key.D0 && e.Key <= Key.D9) ||
                e.Key == Key.Back || e.Key == Key.Tab) 
            {
                e.Handled = false;
            }
            else
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// This is used To validate only Decimal Values
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public static void ValidDecimal(object sender, KeyEventArgs e)
        {
            // The decimal separator key depends on the language. German, French, Italian and
            // Spanish allow `OemComma`, English allows `OemPeriod`, and all five allow the keypad
            // `Decimal` key.
            if ((e.Key >= Key.NumPad0 && e.Key <= Key.NumPad9) || (e.Key >= Key.D0 && e.Key <= Key.D9) ||
                e.Key == Key.Back || e.Key == Key.Tab || ((GeneralDeclaration.settings.Language.Equals(GeneralDeclaration.germanCulture, StringComparison.InvariantCultureIgnoreCase)) && (e.Key == Key.OemComma || e.Key == Key.Decimal)) || ((GeneralDeclaration.settings.Language.Equals(GeneralDeclaration.englishCulture, StringComparison.InvariantCultureIgnoreCase)) && (e.Key == Key.OemPeriod || e.Key == Key.Decimal)) || ((GeneralDeclaration.settings.Language.Equals(GeneralDeclaration.frenchCulture, StringComparison.InvariantCultureIgnoreCase)) && (e.Key == Key.OemComma || e.Key == Key.Decimal)) || ((GeneralDeclaration.settings.Language.Equals(GeneralDeclaration.italianCulture, StringComparison.InvariantCultureIgnoreCase)) && (e.Key == Key.OemComma || e.Key == Key.Decimal)) || ((GeneralDeclaration.settings.Language.Equals(GeneralDeclaration.spanishCulture, StringComparison.InvariantCultureIgnoreCase)) && (e.Key == Key.OemComma || e.Key == Key.Decimal))
               )
            {
                e.Handled = false;
            }
            else
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// This will do the validation of each and every character on the way in in Textbox.
        /// Rejects the special characters !@#$%^&amp;*()
        /// </summary>
        /// <param name="keyboardCharacter">Holding Each Character That user Entered on The Way in</param>
        /// <returns>True/False</returns>
        public static bool AreAllValidChars(string keyboardCharacter)
        {
            // The whole string is compared, not each character in it, so a string of two or more
            // characters never matches and returns true. Only these ten single characters are
            // refused.
            if (keyboardCharacter == "!" || keyboardCharacter == "@" || keyboardCharacter == "#" || keyboardCharacter == "$" || keyboardCharacter == "%" || keyboardCharacter == "^" || keyboardCharacter == "&" || keyboardCharacter == "*" || keyboardCharacter == "(" || keyboardCharacter == ")")
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// This method validates the percentage that user is entering in the percentageTextbox
        /// </summary>
        /// <param name="percentageTextBox"></param> Textbox where user is entering the value
        /// <param name="e"></param> Holds the character that user is entering. 
        /// <returns></returns>Return True/False based on the validation rules 
        public static bool ValidPercentage(TextBox percentageTextBox, TextCompositionEventArgs e)
        {
            // True means the text is refused.
            bool textHandled = false;

            try
            {
                // An empty box skips the range check. The else branch then refuses only the ten
                // special characters.
                if (percentageTextBox.Text.Trim() != string.Empty)
                {

                    // `Convert.ToDecimal` parses with the current culture. For example, "99" plus
                    // "9" gives 999, which is refused, while "10" plus "0" gives 100, which is
                    // allowed. Text that does not parse throws and falls into the catch.
                    if (Convert.ToDecimal(percentageTextBox.Text + e.Text) > 100)
                    {
                        textHandled = true;
                    }
                    else
                    {
                        if (AreAllValidChars(e.Text))
                        {
                            
                            // Once the text holds a separator, the regex requires the result to
                            // end in digits, the separator and exactly one digit. So "12," plus
                            // "5" passes, but "12,5" plus "3" fails, which limits the value to one
                            // decimal place.
                            if (percentageTextBox.Text.Trim().Contains(","))
                            {
                                var regex = new Regex(@"[0-9]+\,[0-9]{1}$");

                                if (regex.IsMatch(percentageTextBox.Text.Trim() + e.Text))
                                    textHandled = false;
                                else
                                    textHandled = true;

                            }
                            else if (percentageTextBox.Text.Trim().Contains("."))
                            {
                                var regex = new Regex(@"[0-9]+\.[0-9]{1}$");

                                if (regex.IsMatch(percentageTextBox.Text.Trim() + e.Text))
                                    textHandled = false;
                                else
                                    textHandled = true;
                            }
                            else
                            {
                                // With no separator yet, anything that passed the range check is
                                // accepted.
                                textHandled = false;
                            }
                        }
                    }
                }
                else
                {
                    textHandled = !AreAllValidChars(e.Text);
                }
            }
            catch (Exception)
            {
                // Any conversion failure, such as a letter, refuses the input.
                textHandled = true;
            }
            return textHandled;
        }

        /// <summary>
        /// This method validates the weight that user is entering in the weightTextBox
        /// </summary>
        /// <param name="weightTextBox"></param> Textbox where user is entering the value
        /// <param name="e"></param> Holds the character that user is entering. 
        /// <returns></returns>Return True/False based on the validation rules
        public static bool ValidWeight(TextBox weightTextBox, TextCompositionEventArgs e)
        {
            // Uses the same one-decimal rule as `ValidPercentage` with an upper limit of 999. The
            // special-character check comes first, though, and the limit is only checked while
            // there is no separator.
            bool textHandled = false;
            try
            {
                // An empty box only refuses the ten special characters.
                if (weightTextBox.Text.Trim() != string.Empty)
                {
                    if (AreAllValidChars(e.Text))
                    {
                        // While a separator is present, no upper limit is checked. "999." plus "5"
                        // is accepted because it ends in digits, a separator and one digit.
                        if (weightTextBox.Text.Trim().Contains(","))
                        {
                            var regex = new Regex(@"[0-9]+\,[0-9]{1}$");

                            if (regex.IsMatch(weightTextBox.Text.Trim() + e.Text))
                                textHandled = false;
                            else
                                textHandled = true;
                        }
                        else if (weightTextBox.Text.Trim().Contains("."))
                        {
                            var regex = new Regex(@"[0-9]+\.[0-9]{1}$");

                            if (regex.IsMatch(weightTextBox.Text.Trim() + e.Text))
                                textHandled = false;
                            else
                                textHandled = true;
                        }
                        else
                        {
                            // Whole-number case: "99" plus "9" gives 999, which is allowed, while
                            // "999" plus "0" gives 9990, which is refused. A letter makes the
                            // conversion throw and is refused in the catch.
                            if (Convert.ToDecimal(weightTextBox.Text + e.Text) > 999)
                            {
                                textHandled = true;
                            }
                            else
                            {
                                // `e.Text` already passed `AreAllValidChars` above, so this sets
                                // false.
                                textHandled = !AreAllValidChars(e.Text);
                            }
                        }
                    }
                    else
                    {
                        // One of the ten special characters was typed.
                        textHandled = true;
                    }
                }
                else
                {
                    textHandled = !AreAllValidChars(e.Text);
                }
            }
            catch (Exception)
            {
                // Parse failures refuse the input instead of throwing out of the event path.
                textHandled = true;
            }
            return textHandled;
        }


        /// <summary>
        /// Checks a whole string rather than one keystroke, and returns true to refuse. If it
        /// contains a comma or a period, it must end in digits, that separator and exactly `Values`
        /// digits. For example, with `Values` = 2, "3,14" returns false, and both "3,1" and "3,145"
        /// return true. A string with no separator returns false.
        /// </summary>
        public static bool ValidValueAfterDecimal(string IsValidString, int Values)
        {
            bool textHandled = false;
           

            if (AreAllValidChars(IsValidString))
            {
                // The comma is tested first, so a string holding both separators is checked
                // against the comma pattern.
                if (IsValidString.Contains(","))
                {
                    // `Values` is placed straight into the `{n}` quantifier, which means exactly n
                    // digits, not at most n.
                    var regex = new Regex(@"[0-9]+\,[0-9]{" + Values.ToString() + "}$");

                    if (regex.IsMatch(IsValidString))
                        textHandled = false;
                    else
                        textHandled = true;
                }
                else if (IsValidString.Contains("."))
                {
                    var regex = new Regex(@"[0-9]+\.[0-9]{" + Values.ToString() + "}$");

                    if (regex.IsMatch(IsValidString))
                        textHandled = false;
                    else
                        textHandled = true;
                }
                else
                {
                    textHandled = false;
                }
            }
            

            return textHandled;
        }
        
        /// <summary>
        /// This method validates the Activity degree that user is entering in the activityDegreeTextBox
        /// </summary>
        /// <param name="activityTextBox"></param> Textbox where user is entering the value
        /// <param name="e"></param> Holds the character that user is entering. 
        /// <returns></returns>Return True/False based on the validation rules
        public static bool ValidActivityDegree(TextBox activityTextBox, TextCompositionEventArgs e)
        {
            bool textHandled = false;
            // Accepted values lie in the range above 0 and up to 5. For example, "3" is accepted,
            // "0" and "6" are refused, and "4" plus "5" gives 45, which is refused. Text that does
            // not parse throws and is refused in the catch.
            try
            {
                if (Convert.ToDecimal(activityTextBox.Text + e.Text) > 5 || Convert.ToDecimal(activityTextBox.Text + e.Text) <= 0)
                {
                    textHandled = true;
                }
                else
                {
                    // This branch is reached only after the text parsed as a number, so
                    // `textHandled` ends false here.
                    if (AreAllValidChars(e.Text))
                    {
                        textHandled = false;
                    }
                }
            }
            catch (Exception)
            {
                textHandled = true;
            }
            return textHandled;
        }
    }
}
