/*
 * Restricts a TextBox to input that matches a regular expression, in two stages. KeyPress rejects
 * single typed characters that fail the pattern. TextChanged checks the whole text and reverts to
 * the last accepted value, held in strCurrentString, when the check fails. Both stages do nothing
 * while RegularExpression is empty, and TextChangeEvent is raised after each check when
 * CallBackRequired is set.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Text.RegularExpressions;

namespace MelraRio
{
   public class TextBoxEx : TextBox
    {
       public delegate void TextChangeHandler(TextBoxEx CurrentControl);
       public event TextChangeHandler TextChangeEvent;

       #region Variables
        string strCurrentString=string.Empty;
        bool m_isCallBackRequired=false;
        string m_RegularExpression=string.Empty;
	    #endregion 

       #region CallBackProperty
        [Category("Customized Validation"), 
        Description("Decides whether Text Change event need to be raised or not")]
        public bool CallBackRequired
        {
            get
            {
                return m_isCallBackRequired;
            }
            set
            {
                m_isCallBackRequired = value;
            }
        }
        #endregion

       #region RegularExpressionProperty
        [Category("Customized Validation"), 
         Description("Regular Expression for the Text Box")]
        public string RegularExpression
        {
            get
            {
                return m_RegularExpression;
            }
            set
            {
                m_RegularExpression = value;
            }
        }
	    #endregion

        /// <summary>
        /// Constructure
        /// </summary>
        public TextBoxEx()
        {
            this.KeyPress += new KeyPressEventHandler(OnKeyPress);
            this.TextChanged += new EventHandler(OnThisTextChange);
            
        }

       /// <summary>
       /// Event Handler for KeyPress
       /// </summary>
       private void OnKeyPress(object sender, KeyPressEventArgs e)
        {
            if (RegularExpression == string.Empty)
            {
                return;
            }
            // Backspace, the Ctrl+C, Ctrl+V and Ctrl+X characters, and '*' skip the per-key test;
            // pasted or cut text is instead checked whole in OnThisTextChange.
            if ((e.KeyChar != Convert.ToChar(8))//backspace pressed
                && (e.KeyChar != Convert.ToChar(3))//Copy pressed
                && (e.KeyChar != Convert.ToChar(22))//Paste Pressed
                && (e.KeyChar != Convert.ToChar(24))//Cut Pressed
                && (e.KeyChar != Convert.ToChar(42)))//* key pressed
            {          
                //Check For Regular Expression
                if (Regex.IsMatch(e.KeyChar.ToString(), RegularExpression) == false)
                {
                    e.Handled = true;
                }
                return;
            }
            e.Handled = false;
        }
        
        /// <summary>
        /// In case of Short cut keys other than Control Z ( for Undo)
        /// text will be changed, to handle this condition as well Text changed is handled
        /// </summary>
        private void OnThisTextChange(object sender, EventArgs e)
        {
            if (RegularExpression == string.Empty)
            {
                return;
            }

            // Regex.IsMatch matches anywhere unless the pattern is anchored. Example with
            // ^[0-9]*$: pasting "12x" into an accepted "12" fails, so Text goes back to "12";
            // typing to "123" passes and becomes the new fallback.
            if (Regex.IsMatch(this.Text, RegularExpression) == false)
            {
                this.Text = strCurrentString;
            }
            else
            {
                strCurrentString = this.Text;
            }
            // Raised on both the accepted and the reverted path, passing only the control itself.
            if (CallBackRequired == true && TextChangeEvent != null)
                TextChangeEvent(this);
        }
    }
}
