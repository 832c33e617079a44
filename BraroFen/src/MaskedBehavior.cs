/*
 * A Xamarin.Forms behavior that, once attached to an Entry, rewrites the text on each edit into a
 * (XXX) XXX-XXXX phone layout. Each TextChanged compares the new text with the old one. A shorter
 * text puts a template character back into the vacated slot, and a longer one writes the typed
 * character into its slot and adds punctuation; both start from the old text and the cursor
 * position. While it writes Text and CursorPosition, the handler detaches itself, records the
 * cursor in recall_pos and sets is_set, so the next event only restores that cursor. The edit
 * layout comes from fixed index cases, not from Mask, and separate helpers format digit strings
 * into the same layout or into a caller-supplied numeric format.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Xamarin.Forms;

namespace BraroFen
{
    public class MaskedBehavior : Behavior<Entry>
    {
        /// <summary>
        /// Assign through the Mask property rather than this field, because only the setter
        /// rebuilds _positions.
        /// </summary>
        private string _mask = "";
        /// <summary>
        /// Maps each index of a non-X mask character to that character; it is null when Mask is
        /// null or empty.
        /// </summary>
        private IDictionary<int, char> _positions;
        /// <summary>
        /// Cursor index computed by the last rewrite, which is applied again when the next change
        /// event arrives.
        /// </summary>
        int recall_pos = 0;
        /// <summary>
        /// True from a rewrite until the next TextChanged event, which then only restores the
        /// cursor and clears this flag.
        /// </summary>
        bool is_set = false;
        bool invalid = false;

        /// <summary>
        /// Gets or sets the mask for the Entry. Uses X as placeholder
        /// </summary>
        /// <value>The mask.</value>
        public string Mask
        {
            get { return _mask; }
            set
            {
                _mask = value;
                SetPositions();
            }
        }

        protected override void OnAttachedTo(Entry entry)
        {
            entry.TextChanged += OnEntryTextChanged;
            base.OnAttachedTo(entry);
        }

        protected override void OnDetachingFrom(Entry entry)
        {
            // Removing the same handler that OnAttachedTo added stops a detached Entry from being
            // reformatted.
            entry.TextChanged -= OnEntryTextChanged;
            base.OnDetachingFrom(entry);
        }

        /// <summary>
        /// Example: the mask "(XXX) XXX-XXXX" gives {0:'(', 4:')', 5:' ', 9:'-'}. Each index is
        /// visited once, so Add never meets a duplicate key.
        /// </summary>
        private void SetPositions()
        {
            if (string.IsNullOrEmpty(Mask))
            {
                _positions = null;
            }
            else
            {
                var positions = new Dictionary<int, char>();

                for (int i = 0; i < Mask.Length; i++)
                {
                    if (Mask[i] != 'X') positions.Add(i, Mask[i]);
                }

                _positions = positions;
            }
        }

        private void OnEntryTextChanged(object sender, TextChangedEventArgs args)
        {
          
            Entry t = sender as Entry;
           
            var text =  t.Text;
            
            int pos = 0;
            // Changes from or to a null text are left as they are.
            if(args.OldTextValue != null && args.NewTextValue != null) {
                // Only a change that the previous rewrite did not produce is reformatted; the
                // is_set branch below handles the other case.
                if (!is_set)
                {
                    // A deletion is not kept. The handler detaches so its own writes do not
                    // re-enter it, the old text is restored, and the slot before the cursor is
                    // reset to its template character, so the layout keeps its length.
                    if (args.NewTextValue.Length < args.OldTextValue.Length)       // Length is reducing
                    {
                        ((Entry)sender).TextChanged -= OnEntryTextChanged;
                        pos = ((Entry)sender).CursorPosition;

                        
                        string restoredText = args.OldTextValue;
                        StringBuilder sb = new StringBuilder(args.OldTextValue);
                        // Template by index: 0 '(', 1–3 'X', 4 ')', 5 ' ', 6–8 'X', 9 '-', 10–13
                        // 'X'. For example, cursor 7 writes 'X' at index 6. A cursor of 0 or above
                        // 14 matches no case, so the old text comes back unchanged.
                        if (pos == 1)
                        {
                            sb[pos - 1] = '(';
                        }
                        else if (pos == 2 || pos == 3 || pos == 4)
                        {
                            sb[pos - 1] = 'X';
                        }
                        else if (pos == 5)
                        {
                            sb[pos - 1] = ')';
                        }
                        else if (pos == 6)
                        {
                            sb[pos - 1] = ' ';
                        }
                        else if (pos == 7 || pos == 8 || pos == 9)
                        {
                            sb[pos - 1] = 'X';
                        }
                        else if (pos == 10)
                        {
                            sb[pos - 1] = '-';
                        }
                        else if (pos == 11 || pos == 12 || pos == 13 || pos == 14)
                        {
                            sb[pos - 1] = 'X';
                        }
                        restoredText = sb.ToString();
                        // The cursor moves onto the reset slot. Cursor 0 would give -1, so it is
                        // clamped to 0.
                        recall_pos = pos - 1;
                        if (recall_pos == -1)  recall_pos = 0;
                        ((Entry)sender).CursorPosition = recall_pos;
                        
                        is_set = true;
                        ((Entry)sender).Text = restoredText;
                        ((Entry)sender).TextChanged += OnEntryTextChanged;
                    }
                    else   if (args.NewTextValue.Length > args.OldTextValue.Length)   // lenght is increasing
                    {
                        // Typing overwrites rather than inserts. The result starts from the old
                        // text, and the new character at the cursor index goes into its slot, with
                        // punctuation added where a group begins.
                        string maskedText = args.OldTextValue;
                        ((Entry)sender).TextChanged -= OnEntryTextChanged;
                        // The handler stays detached for the rest of this branch, so the
                        // CursorPosition and Text writes below do not re-enter it.
                        pos = ((Entry)sender).CursorPosition;

                        char c = args.NewTextValue[pos];
                        StringBuilder masked = new StringBuilder(args.OldTextValue);
                        StringBuilder typed = new StringBuilder(args.NewTextValue);
                        // Example: old "" and new "5" with cursor 0 give "(5" and cursor 2.
                        if(pos == 0)
                        {
                            if (args.NewTextValue.Length > 0 && Char.IsDigit(typed[0]))

                            {
                                SetCharAt(masked, pos, '(');
                                SetCharAt(masked, pos + 1, typed[0]);
                                recall_pos = pos + 2;

                            } else
                            {
                                // When the new first character is not a digit, the whole new text
                                // is reflowed by NewFormtPhoneNum instead, and the cursor goes to
                                // 1.
                                string formatted = NewFormtPhoneNum(args.NewTextValue);

                                masked = new StringBuilder(formatted);

                                recall_pos = pos + 1;
                            }
                           
                        }
                        else if (pos == 1 || pos == 2 || pos == 3)
                        {
                            SetCharAt(masked, pos, c);

                            recall_pos = pos + 1;
                        }
                        else if (pos == 4)
                        {
                            // Typing at index 4 closes the area code: ')' and ' ' fill indices 4
                            // and 5, and the typed character lands at 6. Example: old "(123", new
                            // "(1234", cursor 4 give "(123) 4" and cursor 7.
                            SetCharAt(masked, pos, ')');
                            SetCharAt(masked, pos + 1, ' ');
                            SetCharAt(masked, pos + 2, typed[4]);
                            recall_pos = pos + 3;
                        }
                        else if (pos == 5)
                        {
                            // At index 5 only the space is added, and the typed character moves to
                            // index 6.
                            SetCharAt(masked, pos, ' ');
                            SetCharAt(masked, pos + 1, typed[5]);
                            recall_pos = pos + 2;
                        }
                        else if (pos == 6 || pos == 7 || pos == 8)
                        {
                            SetCharAt(masked, pos, c);
                            recall_pos = pos + 1;
                        }
                        else if (pos == 9)
                        {
                            // Index 9 receives the dash, the typed character moves to 10, and the
                            // cursor goes to 11.
                            SetCharAt(masked, pos, '-');
                            SetCharAt(masked, pos + 1, typed[9]);
                            recall_pos = pos + 2;
                        }
                        else if (pos == 10 || pos == 11 || pos == 12 || pos == 13)
                        {
                            SetCharAt(masked, pos, c);
                            recall_pos = pos + 1;
                        }
                        // A cursor of 14 or more matches no case, so the old text is written back
                        // and the typed character is dropped.
                        maskedText = masked.ToString();
                        // The cursor is set before Text, and is_set makes the next event apply
                        // recall_pos again.
                        is_set = true;

                        ((Entry)sender).CursorPosition = recall_pos;
                        ((Entry)sender).Text = maskedText;
                        ((Entry)sender).TextChanged += OnEntryTextChanged;
                    }


                }
                else if (is_set)
                {
                    // A change that arrives while is_set is true is not reformatted. It clears the
                    // flag and moves the cursor back to recall_pos, with the handler detached so
                    // that the move does not re-enter.
                    is_set = false;
                    ((Entry)sender).TextChanged -= OnEntryTextChanged;
                    ((Entry)sender).CursorPosition = recall_pos;
                    ((Entry)sender).TextChanged += OnEntryTextChanged;
                }
            }

            
        }

       

        /// <summary>
        /// Drops - ( ) and spaces, then lays out the first ten remaining characters as (AAA)
        /// BBB-CCCC. Fewer than ten give a partial layout, and extra ones are dropped.
        /// </summary>
        private String NewFormtPhoneNum(string phoneNum)
        {
            string phonenumberFormatted = "";
            // Other characters are kept, so letters are laid out like digits. Example: "(12) 3456"
            // strips to "123456", then becomes "(123) 456".
            phoneNum = phoneNum.Replace("-", "");
            phoneNum = phoneNum.Replace("(", "");
            phoneNum = phoneNum.Replace(")", "");
            phoneNum = phoneNum.Replace(" ", "");
            for (int i = 0; i <= 9 && i < phoneNum.Length; ++i)
            {
                if (i == 0)
                {
                    phonenumberFormatted = phonenumberFormatted + "(" + phoneNum[0].ToString();
                }
                else if (i == 3)
                {
                    phonenumberFormatted = phonenumberFormatted + ") " + phoneNum[i].ToString();
                }
                else if (i == 6)
                {
                    phonenumberFormatted = phonenumberFormatted + "-" + phoneNum[i].ToString();
                }
                else
                {
                    phonenumberFormatted = phonenumberFormatted + phoneNum[i].ToString();
                }
            }
            return phonenumberFormatted;

        }
        /// <summary>
        /// Overwrites inside the builder and appends otherwise, so an index past the end still
        /// lands at the end: with length 2, index 5 writes at index 2.
        /// </summary>
        private static void SetCharAt(StringBuilder sb, int index, char c)
        {
            if (index < sb.Length)
                sb[index] = c;
            else
                sb.Append(c);
        }
        private String FormatPhoneNumber(string phoneNum)
        {
            string phonenumberFormatted = "";
            // Keeps digits only and has no ten-digit cap. For example, "555-123-45678" gives
            // "(555) 123-45678", with the extra digit joining the last group; input with no digits
            // gives "".
            string n = new string(phoneNum.Where(c => char.IsDigit(c)).ToArray());
            
            for (int i = 0; i < n.Length; ++i)
            {
                if (i == 0)
                {
                    phonenumberFormatted = phonenumberFormatted + "(" + n[0].ToString();
                } else if (i == 3)
                {
                    phonenumberFormatted = phonenumberFormatted + ") " + n[i].ToString();
                } else if (i == 6)
                {
                    phonenumberFormatted = phonenumberFormatted + "-" + n[i].ToString();
                } else
                {
                    phonenumberFormatted = phonenumberFormatted + n[i].ToString();
                }
            }

            return phonenumberFormatted;
        }

        public static String formatPhoneNumber(string phoneNum, string phoneFormat)
        {

            // Only an empty format gets the default. A null format reaches Int64.ToString, which
            // treats it as the general format and prints bare digits.
            if (phoneFormat == "") // default phone num format
            {
                phoneFormat = "###-###-####";

            }

            // Removes every non-digit. Example: "555.123.4567" becomes "5551234567" and then
            // "555-123-4567" with the default format.
            System.Text.RegularExpressions.Regex rgx = new System.Text.RegularExpressions.Regex("[^\\d]");

            phoneNum = rgx.Replace(phoneNum, "");

            // Parsing into Int64 drops leading zeros. A digit string larger than Int64.MaxValue
            // makes Convert.ToInt64 throw OverflowException, and input with no digits returns "".
            if (phoneNum.Length > 0)

                phoneNum = Convert.ToInt64(phoneNum).ToString(phoneFormat);

            return phoneNum;
        }
    }
}
