/*
 * Shows one account's customer name, address, phone and fax in ten text boxes, keeps an editable
 * copy of that customer, and reports how the copy differs from the account's own customer. When a
 * box gains focus, its Enter handler records the starting text and attaches a per-keystroke
 * filter. When it loses focus, its Validating handler writes the trimmed text into the copy,
 * detaches the filter, marks the control dirty if the text changed, stamps the account's
 * last-modified operator and time, and raises ValueChanged. The Link button raises LinkCustomer
 * for the host, SetCustomerInfo loads a chosen customer, and Clear replaces the copy with an empty
 * one. CustomerInfoState then compares the copy's ID and fields with the account's customer, or
 * with the stored customer of that ID, to choose the save action.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using PanelDefinition2;
using PanelTemplateCtl;
using EDUIWorkflowInterfaces;

namespace EDUI
{
    /// <summary>
    /// Raised with no arguments by the Link button, and only when the workflow holds at least one
    /// customer.
    /// </summary>
    public delegate void LinkCustomerEventHandler();

    /// <summary>
    /// Raised after a box is validated while IsDirty is true, after SetCustomerInfo, and after a
    /// confirmed Clear; subscribers read the new state from the control itself.
    /// </summary>
    public delegate void ValueChangedEventHandler();

    public class CustomerInfoControl : UserControl
    {
        /// <summary>
        /// The account and its Customer must not be null, since both are dereferenced here and in
        /// the Customer setter.
        /// </summary>
        public CustomerInfoControl(EDUIWorkflowInterfaces.IPanelAccount account)
            : base()
        {
            this.InitializeComponent();
            this.m_CurrentAccount = account;
            // Goes through the setter, which copies the account's customer into a new object, so
            // edits in the boxes land in the copy and account.Customer stays the baseline that
            // CustomerInfoState compares against.
            this.Customer = account.Customer;

            // Every box gets the same pair of handlers; they tell the boxes apart by Control.Name,
            // so a renamed box would no longer be stored or filtered.
            this.txtLast.Enter += new EventHandler(this.Delegate_CellEnter);
            this.txtLast.Validating += new CancelEventHandler(this.Delegate_CellValidating);
            this.txtFirst.Enter += new EventHandler(this.Delegate_CellEnter);
            this.txtFirst.Validating += new CancelEventHandler(this.Delegate_CellValidating);
            this.txtMiddle.Enter += new EventHandler(this.Delegate_CellEnter);
            this.txtMiddle.Validating += new CancelEventHandler(this.Delegate_CellValidating);
            this.txtStreet.Enter += new EventHandler(this.Delegate_CellEnter);
            this.txtStreet.Validating += new CancelEventHandler(this.Delegate_CellValidating);
            this.txtCity.Enter += new EventHandler(this.Delegate_CellEnter);
            this.txtCity.Validating += new CancelEventHandler(this.Delegate_CellValidating);
            this.txtState.Enter += new EventHandler(this.Delegate_CellEnter);
            this.txtState.Validating += new CancelEventHandler(this.Delegate_CellValidating);
            this.txtZip.Enter += new EventHandler(this.Delegate_CellEnter);
            this.txtZip.Validating += new CancelEventHandler(this.Delegate_CellValidating);
            this.txtCountry.Enter += new EventHandler(this.Delegate_CellEnter);
            this.txtCountry.Validating += new CancelEventHandler(this.Delegate_CellValidating);
            this.txtPhone.Enter += new EventHandler(this.Delegate_CellEnter);
            this.txtPhone.Validating += new CancelEventHandler(this.Delegate_CellValidating);
            this.txtFax.Enter += new EventHandler(this.Delegate_CellEnter);
            this.txtFax.Validating += new CancelEventHandler(this.Delegate_CellValidating);

            // Assigning Text in code raises no Validating, so emptying and then filling the boxes
            // here marks nothing dirty.
            this.ClearCustomer();

            this.txtLast.Text = this.Customer.LastName;
            // MaxLength limits only what the user types or pastes; text assigned from the customer
            // can still be longer than 30 characters.
            this.txtLast.MaxLength = 30;
            this.txtLast.TextAlign = HorizontalAlignment.Left;
            this.txtFirst.Text = this.Customer.FirstName;
            this.txtFirst.MaxLength = 30;
            this.txtFirst.TextAlign = HorizontalAlignment.Left;
            // txtMiddle gets no MaxLength here; Delegate_CellEnter caps it at 1 on each focus, and
            // its key filter admits only letters.
            this.txtMiddle.Text = this.Customer.MiddleInitial;
            this.txtMiddle.TextAlign = HorizontalAlignment.Left;
            this.txtStreet.Text = this.Customer.Street;
            this.txtStreet.MaxLength = 50;
            this.txtStreet.TextAlign = HorizontalAlignment.Left;
            this.txtCity.Text = this.Customer.City;
            this.txtCity.MaxLength = 30;
            this.txtCity.TextAlign = HorizontalAlignment.Left;
            this.txtState.Text = this.Customer.State;
            this.txtState.MaxLength = 15;
            this.txtState.TextAlign = HorizontalAlignment.Left;
            this.txtZip.Text = this.Customer.ZipCode;
            this.txtZip.MaxLength = 10;
            this.txtZip.TextAlign = HorizontalAlignment.Left;
            this.txtCountry.Text = this.Customer.Country;
            this.txtCountry.MaxLength = 30;
            this.txtCountry.TextAlign = HorizontalAlignment.Left;
            this.txtPhone.Text = this.Customer.Phone;
            this.txtPhone.MaxLength = 24;
            this.txtPhone.TextAlign = HorizontalAlignment.Left;
            this.txtFax.Text = this.Customer.Fax;
            this.txtFax.MaxLength = 24;
            this.txtFax.TextAlign = HorizontalAlignment.Left;
        }

        /// <summary>
        /// Text of the box that last received focus, captured on Enter and compared in Validating;
        /// one field serves all boxes because only one box has focus at a time.
        /// </summary>
        private object m_oOriginalValue;
        /// <summary>
        /// The edited copy: Validating writes each box's trimmed text into it, while the code here
        /// never writes the account's Customer, so the two can be compared.
        /// </summary>
        private EDUIWorkflowInterfaces.ICustomer m_Customer;
        /// <summary>
        /// Supplies the baseline customer and receives the last-modified operator and time whenever
        /// a validation finds IsDirty set.
        /// </summary>
        protected EDUIWorkflowInterfaces.IPanelAccount m_CurrentAccount;

        private IContainer components;
        internal Button btnClearCustomer;
        internal Button btnLinkCustomer;
        internal TextBox txtReference;
        internal Label lblLastName;
        internal TextBox txtFax;
        internal Label lblFirstName;
        internal TextBox txtPhone;
        internal Label lblMiddle;
        internal TextBox txtCountry;
        internal Label lblStreet;
        internal TextBox txtZip;
        internal Label lblCity;
        internal TextBox txtState;
        internal Label lblState;
        internal TextBox txtCity;
        internal Label lblZip;
        internal TextBox txtStreet;
        internal Label lblCountry;
        internal TextBox txtMiddle;
        internal Label lblPhone;
        internal TextBox txtFirst;
        internal Label lblFax;
        internal TextBox txtLast;
        internal Label lblReference;
        /// <summary>
        /// Shows the last-name warning next to lblLastName; see SetErrorProvider.
        /// </summary>
        private ErrorProvider errorProvider1;

        public event ValueChangedEventHandler ValueChanged;

        public event LinkCustomerEventHandler LinkCustomer;

        private void ClearCustomer()
        {
            this.txtLast.Clear();
            this.txtFirst.Clear();
            this.txtMiddle.Clear();
            this.txtStreet.Clear();
            this.txtCity.Clear();
            this.txtState.Clear();
            this.txtZip.Clear();
            this.txtCountry.Clear();
            this.txtPhone.Clear();
            this.txtFax.Clear();
        }

        /// <summary>
        /// The getter creates an empty CCustomer on first read if none is held. The setter never
        /// keeps the given object: it builds a new CCustomer and copies ID, CustomerAccount and the
        /// ten contact fields, so value must not be null.
        /// </summary>
        internal EDUIWorkflowInterfaces.ICustomer Customer
        {
            get
            {
                if (this.m_Customer == null)
                {
                    this.m_Customer = new __UIWorkFlow.CCustomer();
                }
                return this.m_Customer;
            }
            set
            {
                this.m_Customer = new __UIWorkFlow.CCustomer();
                this.m_Customer.ID = value.ID;
                this.m_Customer.CustomerAccount = value.CustomerAccount;
                this.m_Customer.LastName = value.LastName;
                this.m_Customer.FirstName = value.FirstName;
                this.m_Customer.MiddleInitial = value.MiddleInitial;
                this.m_Customer.Street = value.Street;
                this.m_Customer.City = value.City;
                this.m_Customer.State = value.State;
                this.m_Customer.ZipCode = value.ZipCode;
                this.m_Customer.Country = value.Country;
                this.m_Customer.Phone = value.Phone;
                this.m_Customer.Fax = value.Fax;
            }
        }

        /// <summary>
        /// Set true on every box validation, even when the text did not change, unlike IsDirty,
        /// which needs an actual difference; only this class can set it.
        /// </summary>
        public bool AccountInfoIsDirty
        {
            get;
            private set;
        }

        /// <summary>
        /// Read through the singleton on each use; supplies the login operator, the customer list
        /// and message strings.
        /// </summary>
        private __UIWorkFlow.__UIWorkFlow Workflow { get { return __UIWorkFlow.__UIWorkFlow.Instance; } }
        /// <summary>
        /// Attached to a box on Enter and detached on Validating, so it filters only the box that
        /// has focus. Control characters such as Backspace always pass, and setting e.Handled drops
        /// the typed character.
        /// </summary>
        protected void fpEdit_KeyPress(object sender, KeyPressEventArgs e)
        {
            int Index = 0;
            string strName = "";
            PanelDefinition2.CObjectInstance oTarget = null;
            Control txtBox = null;

            if (!(sender is TextBox))
            {
                return;
            }

            txtBox = ((TextBox)(sender));
            strName = txtBox.Name;

            // A CObjectInstance in Tag selects restriction-based checking; Validating sets Tag to
            // null, so after a box is first validated its keys take the name-based branch.
            if (txtBox.Tag != null)
            {
                oTarget = ((PanelDefinition2.CObjectInstance)(txtBox.Tag));
                if (!char.IsControl(e.KeyChar) && !this.ValidateObjectKeyChar(oTarget, e.KeyChar))
                {
                    e.Handled = true;
                    return;
                }
            }
            else if (!char.IsControl(e.KeyChar))
            {
                // Maps each box to a field index understood by the integer overload of
                // ValidateObjectKeyChar; a name not listed leaves Index at 0 and the key passes.
                // Zip maps to 20 and country to 21, though they are listed in the other order.
                switch (strName)
                {
                    case "txtLast":
                        Index = 14;
                        break;
                    case "txtFirst":
                        Index = 15;
                        break;
                    case "txtMiddle":
                        Index = 16;
                        break;
                    case "txtStreet":
                        Index = 17;
                        break;
                    case "txtCity":
                        Index = 18;
                        break;
                    case "txtState":
                        Index = 19;
                        break;
                    case "txtCountry":
                        Index = 21;
                        break;
                    case "txtZip":
                        Index = 20;
                        break;
                    case "txtPhone":
                        Index = 22;
                        break;
                    case "txtFax":
                        Index = 23;
                        break;
                }

                if (Index > 0 && !this.ValidateObjectKeyChar(Index, e.KeyChar))
                {
                    e.Handled = true;
                }
            }
        }

        /// <summary>
        /// Rejects a character only when the object has a Pattern restriction whose ValidateChar
        /// fails; a null object, no restriction or any other restriction type accepts it.
        /// </summary>
        protected bool ValidateObjectKeyChar(PanelDefinition2.CObjectInstance obj, char keyChar)
        {
            if (obj != null && obj.Restriction != null)
            {
                PanelDefinition2.RESTRICTION_TYPE objRestrict = obj.Restriction.Type;
                if (objRestrict == PanelDefinition2.RESTRICTION_TYPE.Pattern
                    && (obj.Restriction as PanelDefinition2.CRestrictionPattern).ValidateChar(keyChar) == false)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Matches only the typed character, as a one-character string, against a pattern chosen by
        /// field index, so the length bound in a pattern never decides the result. For example, 'x'
        /// matches ^.{0,49}$, and among the '.' patterns only '\n' fails, since '.' excludes it. An
        /// unknown index returns true, while an exception from the match returns false and so
        /// rejects the key.
        /// </summary>
        protected bool ValidateObjectKeyChar(int intVal, char keyChar)
        {
            bool IsKeyCharValid = true;
            try
            {
                switch (intVal)
                {
                    case 12:
                        IsKeyCharValid = Regex.IsMatch(Convert.ToString(keyChar), "^.{0,49}$");
                        break;
                    case 14: // last
                        IsKeyCharValid = Regex.IsMatch(Convert.ToString(keyChar), "^.{0,49}$");
                        break;
                    case 16: // Mid
                        // Middle initial accepts only A–Z or a–z; the box's CharacterCasing then
                        // shows it in upper case.
                        IsKeyCharValid = Regex.IsMatch(Convert.ToString(keyChar), "^[A-Za-z]{0,1}$");
                        break;
                    case 15: // first
                        IsKeyCharValid = Regex.IsMatch(Convert.ToString(keyChar), "^.{0,49}$");
                        break;
                    case 17: // street
                        IsKeyCharValid = Regex.IsMatch(Convert.ToString(keyChar), "^.{0,59}$");
                        break;
                    case 18: // city
                        IsKeyCharValid = Regex.IsMatch(Convert.ToString(keyChar), "^.{0,29}$");
                        break;
                    case 19: // state
                        IsKeyCharValid = Regex.IsMatch(Convert.ToString(keyChar), "^.{0,14}$");
                        break;
                    case 21: // country
                        IsKeyCharValid = Regex.IsMatch(Convert.ToString(keyChar), "^.{0,29}$");
                        break;
                    case 20: // zip
                        IsKeyCharValid = Regex.IsMatch(Convert.ToString(keyChar), "^.{0,9}$");
                        break;
                    case 22: // phone
                        // Phone and fax accept only digits and the characters - # , * ; for
                        // example, '5' passes while '(' and a space are rejected.
                        IsKeyCharValid = Regex.IsMatch(Convert.ToString(keyChar), @"^[0-9\-\#\,\*]{0,23}$");
                        break;
                    case 23: // fax
                        IsKeyCharValid = Regex.IsMatch(Convert.ToString(keyChar), @"^[0-9\-\#\,\*]{0,23}$");
                        break;
                }
                return IsKeyCharValid;
            }
            catch (Exception)
            {
            }
            return false;
        }

        /// <summary>
        /// Runs when a box loses focus and copies its trimmed text into the matching m_Customer
        /// field. Dirtiness is decided by comparing the untrimmed text with m_oOriginalValue, so
        /// adding only a trailing space marks the control dirty although the stored value is
        /// unchanged. It never sets e.Cancel, so focus always moves on.
        /// </summary>
        private void Delegate_CellValidating(object sender, CancelEventArgs e)
        {
            __UIWorkFlow.CAccountExtension objAcctExtension = new __UIWorkFlow.CAccountExtension();
            Control Ctrl = null;
            string Name = "";

            Ctrl = ((Control)(sender));
            Name = Ctrl.Name;
            // Writes m_Customer directly rather than through Customer, relying on the constructor
            // having set it through the Customer setter.
            switch (Name)
            {
                case "txtLast":
                    this.m_Customer.LastName = this.CheckNull(this.txtLast.Text);
                    this.AccountInfoIsDirty = true;
                    this.SetErrorProvider();
                    break;
                case "txtFirst":
                    this.m_Customer.FirstName = this.CheckNull(this.txtFirst.Text);
                    this.AccountInfoIsDirty = true;
                    this.SetErrorProvider();
                    break;
                case "txtMiddle":
                    this.m_Customer.MiddleInitial = this.CheckNull(Ctrl.Text);
                    this.AccountInfoIsDirty = true;
                    this.SetErrorProvider();
                    break;
                case "txtStreet":
                    this.m_Customer.Street = this.CheckNull(this.txtStreet.Text);
                    this.AccountInfoIsDirty = true;
                    this.SetErrorProvider();
                    break;
                case "txtCity":
                    this.m_Customer.City = this.CheckNull(this.txtCity.Text);
                    this.AccountInfoIsDirty = true;
                    this.SetErrorProvider();
                    break;
                case "txtState":
                    this.m_Customer.State = this.CheckNull(this.txtState.Text);
                    this.AccountInfoIsDirty = true;
                    this.SetErrorProvider();
                    break;
                case "txtZip":
                    this.m_Customer.ZipCode = this.CheckNull(this.txtZip.Text);
                    this.AccountInfoIsDirty = true;
                    this.SetErrorProvider();
                    break;
                case "txtCountry":
                    this.m_Customer.Country = this.CheckNull(this.txtCountry.Text);
                    this.AccountInfoIsDirty = true;
                    this.SetErrorProvider();
                    break;
                case "txtPhone":
                    this.m_Customer.Phone = this.CheckNull(this.txtPhone.Text);
                    this.AccountInfoIsDirty = true;
                    this.SetErrorProvider();
                    break;
                case "txtFax":
                    this.m_Customer.Fax = this.CheckNull(this.txtFax.Text);
                    this.AccountInfoIsDirty = true;
                    this.SetErrorProvider();
                    break;
            }

            // A null text with an original, or a text with a null original, counts as changed;
            // otherwise the strings are compared, so entering "Smith" and leaving "Smyth" sets
            // IsDirty. Nothing here resets IsDirty, so once it is set every later validation
            // restamps the account and raises ValueChanged again until ClearDirtyState.
            if (Ctrl.Text == null)
            {
                if (this.m_oOriginalValue != null)
                {
                    this.IsDirty = true;
                }
            }
            else if (this.m_oOriginalValue == null)
            {
                if (Ctrl.Text != null)
                {
                    this.IsDirty = true;
                }
            }
            else if (Ctrl.Text != this.m_oOriginalValue.ToString())
            {
                this.IsDirty = true;
            }

            if (this.IsDirty)
            {
                // Records the workflow's current login operator and the local time on the account.
                this.m_CurrentAccount.LastModifiedBy = this.Workflow.GetLoginOperator().UserName;
                this.m_CurrentAccount.LastModifiedDate = DateTime.Now;
            }

            // Clearing Tag sends later key presses in this box down the name-based branch of
            // fpEdit_KeyPress.
            Ctrl.Tag = null;
            // A new delegate to the same method on the same instance compares equal to the old
            // one, so -= removes the handler added in Delegate_CellEnter.
            KeyPressEventHandler oKeyPress = new KeyPressEventHandler(this.fpEdit_KeyPress);
            Ctrl.KeyPress -= oKeyPress;
            if (this.IsDirty && this.ValueChanged != null)
            {
                this.ValueChanged();
            }
        }

        /// <summary>
        /// Attaches the key filter and records the starting text; because Delegate_CellValidating
        /// detaches the filter, each focus visit leaves one filter on the box.
        /// </summary>
        private void Delegate_CellEnter(object sender, System.EventArgs e)
        {
            Control Ctrl = null;
            string Name = "";
            KeyPressEventHandler oKeyPress = new KeyPressEventHandler(this.fpEdit_KeyPress);
            Ctrl = ((Control)(sender));
            Name = Ctrl.Name;
            Ctrl.KeyPress += oKeyPress;
            this.m_oOriginalValue = Ctrl.Text;

            if (Name == "txtMiddle")
            {
                // Applied on every entry; it limits further typing but does not shorten text that
                // is already longer than one character.
                this.txtMiddle.MaxLength = 1;
            }
        }

        /// <summary>
        /// Called after each box's validation, so the warning follows the last name whichever box
        /// lost focus.
        /// </summary>
        public void SetErrorProvider()
        {
            // Whitespace-only counts as missing. The icon goes on the label, not the box, and
            // it does not blink. Clear removes every error this provider shows.
            if (string.IsNullOrEmpty((this.txtLast.Text.Trim())))
            {
                errorProvider1.SetError(this.lblLastName, EDUIRes.ResourceStrings.LoadString("STR_CANTSAVE_CUSTOMER"));
                errorProvider1.BlinkStyle = ErrorBlinkStyle.NeverBlink;
                errorProvider1.SetIconAlignment(this.lblLastName, ErrorIconAlignment.BottomLeft);
            }
            else
            {
                errorProvider1.Clear();
            }
        }

        /// <summary>
        /// Set by a changed field or by SetCustomerInfo; only ClearDirtyState resets it.
        /// </summary>
        public bool IsDirty { get; private set; }
        public void ClearDirtyState()
        {
            this.IsDirty = false;
        }

        /// <summary>
        /// Chooses the save action by comparing m_Customer with the account's customer. If either
        /// ID is below 1: an unsaved copy with a last name gives ADD_AND_ATTACH, and a copy with no
        /// last name on an account that had a customer gives DETACH. A stored copy on an account
        /// without a customer gives ATTACH, and when neither is stored and there is no last name
        /// the result is UNCHANGED.
        /// </summary>
        internal CUSTOMER_STATE CustomerInfoState
        {
            get
            {
                if (this.m_Customer.ID < 1 || this.m_CurrentAccount.Customer.ID < 1)
                {
                    if (this.m_Customer.ID < 1 && this.m_CurrentAccount.Customer.ID > 0)
                    {
                        if (!string.IsNullOrEmpty(this.m_Customer.LastName))
                        {
                            return CUSTOMER_STATE.ADD_AND_ATTACH;
                        }
                        else
                        {
                            return CUSTOMER_STATE.DETACH;
                        }
                    }
                    else if (this.m_Customer.ID > 0 && this.m_CurrentAccount.Customer.ID < 1)
                    {
                        return CUSTOMER_STATE.ATTACH;
                    }
                    else if (this.m_Customer.ID < 1 && this.m_CurrentAccount.Customer.ID < 1)
                    {
                        if (!string.IsNullOrEmpty(this.m_Customer.LastName))
                        {
                            return CUSTOMER_STATE.ADD_AND_ATTACH;
                        }
                        else
                        {
                            return CUSTOMER_STATE.UNCHANGED;
                        }
                    }
                }

                // Both IDs are at least 1 here. A different ID means another stored customer was
                // linked, so the copy is compared with that customer as held in
                // Workflow.Customers, keyed by the ID's string. For example, linking customer 8 to
                // an account holding 5 gives ATTACH, or EDIT_AND_ATTACH if any field was also
                // edited.
                if (this.m_Customer.ID != this.m_CurrentAccount.Customer.ID)
                {
                    EDUIWorkflowInterfaces.ICustomer Customer = null;
                    Customer = new __UIWorkFlow.CCustomer();
                    Customer = this.Workflow.Customers[this.m_Customer.ID.ToString()];
                    // Fields are compared with string !=, which compares values, so null and an
                    // empty string count as different.
                    if (this.m_Customer.CustomerAccount != Customer.CustomerAccount)
                    {
                        return CUSTOMER_STATE.EDIT_AND_ATTACH;
                    }
                    else if (this.m_Customer.LastName != Customer.LastName)
                    {
                        return CUSTOMER_STATE.EDIT_AND_ATTACH;
                    }
                    else if (this.m_Customer.FirstName != Customer.FirstName)
                    {
                        return CUSTOMER_STATE.EDIT_AND_ATTACH;
                    }
                    else if (this.m_Customer.MiddleInitial != Customer.MiddleInitial)
                    {
                        return CUSTOMER_STATE.EDIT_AND_ATTACH;
                    }
                    else if (this.m_Customer.Street != Customer.Street)
                    {
                        return CUSTOMER_STATE.EDIT_AND_ATTACH;
                    }
                    else if (this.m_Customer.City != Customer.City)
                    {
                        return CUSTOMER_STATE.EDIT_AND_ATTACH;
                    }
                    else if (this.m_Customer.State != Customer.State)
                    {
                        return CUSTOMER_STATE.EDIT_AND_ATTACH;
                    }
                    else if (this.m_Customer.ZipCode != Customer.ZipCode)
                    {
                        return CUSTOMER_STATE.EDIT_AND_ATTACH;
                    }
                    else if (this.m_Customer.Country != Customer.Country)
                    {
                        return CUSTOMER_STATE.EDIT_AND_ATTACH;
                    }
                    else if (this.m_Customer.Phone != Customer.Phone)
                    {
                        return CUSTOMER_STATE.EDIT_AND_ATTACH;
                    }
                    else if (this.m_Customer.Fax != Customer.Fax)
                    {
                        return CUSTOMER_STATE.EDIT_AND_ATTACH;
                    }
                    else
                    {
                        return CUSTOMER_STATE.ATTACH;
                    }
                }
                else if (this.m_Customer.ID == this.m_CurrentAccount.Customer.ID)
                {
                    if (this.m_Customer.CustomerAccount != this.m_CurrentAccount.Customer.CustomerAccount)
                    {
                        return CUSTOMER_STATE.EDIT;
                    }
                    else if (this.m_Customer.LastName != this.m_CurrentAccount.Customer.LastName)
                    {
                        return CUSTOMER_STATE.EDIT;
                    }
                    else if (this.m_Customer.FirstName != this.m_CurrentAccount.Customer.FirstName)
                    {
                        return CUSTOMER_STATE.EDIT;
                    }
                    else if (this.m_Customer.MiddleInitial != this.m_CurrentAccount.Customer.MiddleInitial)
                    {
                        return CUSTOMER_STATE.EDIT;
                    }
                    else if (this.m_Customer.Street != this.m_CurrentAccount.Customer.Street)
                    {
                        return CUSTOMER_STATE.EDIT;
                    }
                    else if (this.m_Customer.City != this.m_CurrentAccount.Customer.City)
                    {
                        return CUSTOMER_STATE.EDIT;
                    }
                    else if (this.m_Customer.State != this.m_CurrentAccount.Customer.State)
                    {
                        return CUSTOMER_STATE.EDIT;
                    }
                    else if (this.m_Customer.ZipCode != this.m_CurrentAccount.Customer.ZipCode)
                    {
                        return CUSTOMER_STATE.EDIT;
                    }
                    else if (this.m_Customer.Country != this.m_CurrentAccount.Customer.Country)
                    {
                        return CUSTOMER_STATE.EDIT;
                    }
                    else if (this.m_Customer.Phone != this.m_CurrentAccount.Customer.Phone)
                    {
                        return CUSTOMER_STATE.EDIT;
                    }
                    else if (this.m_Customer.Fax != this.m_CurrentAccount.Customer.Fax)
                    {
                        return CUSTOMER_STATE.EDIT;
                    }
                    else
                    {
                        return CUSTOMER_STATE.UNCHANGED;
                    }
                }
                return CUSTOMER_STATE.UNCHANGED;
            }
        }

        /// <summary>
        /// Turns null into an empty string and trims anything else, so "  Smith " becomes "Smith";
        /// used both when storing box text and when filling boxes.
        /// </summary>
        private string CheckNull(object o)
        {
            if (o == null)
            {
                return string.Empty;
            }
            else
            {
                return o.ToString().Trim();
            }
        }

        /// <summary>
        /// Hooked by CustomerInfoControl_Load; removes the Enter and Validating subscriptions the
        /// constructor added.
        /// </summary>
        private void ParentFormClosing(object sender, FormClosingEventArgs e)
        {
            this.txtLast.Enter -= new EventHandler(this.Delegate_CellEnter);
            this.txtLast.Validating -= new CancelEventHandler(this.Delegate_CellValidating);
            this.txtFirst.Enter -= new EventHandler(this.Delegate_CellEnter);
            this.txtFirst.Validating -= new CancelEventHandler(this.Delegate_CellValidating);
            this.txtMiddle.Enter -= new EventHandler(this.Delegate_CellEnter);
            this.txtMiddle.Validating -= new CancelEventHandler(this.Delegate_CellValidating);
            this.txtStreet.Enter -= new EventHandler(this.Delegate_CellEnter);
            this.txtStreet.Validating -= new CancelEventHandler(this.Delegate_CellValidating);
            this.txtCity.Enter -= new EventHandler(this.Delegate_CellEnter);
            this.txtCity.Validating -= new CancelEventHandler(this.Delegate_CellValidating);
            this.txtState.Enter -= new EventHandler(this.Delegate_CellEnter);
            this.txtState.Validating -= new CancelEventHandler(this.Delegate_CellValidating);
            this.txtZip.Enter -= new EventHandler(this.Delegate_CellEnter);
            this.txtZip.Validating -= new CancelEventHandler(this.Delegate_CellValidating);
            this.txtCountry.Enter -= new EventHandler(this.Delegate_CellEnter);
            this.txtCountry.Validating -= new CancelEventHandler(this.Delegate_CellValidating);
            this.txtPhone.Enter -= new EventHandler(this.Delegate_CellEnter);
            this.txtPhone.Validating -= new CancelEventHandler(this.Delegate_CellValidating);
            this.txtFax.Enter -= new EventHandler(this.Delegate_CellEnter);
            this.txtFax.Validating -= new CancelEventHandler(this.Delegate_CellValidating);
        }

        /// <summary>
        /// Replaces the designer captions on the ten labels and two buttons with resource strings.
        /// </summary>
        private void SetCaptionText()
        {
            this.lblLastName.Text = EDUIRes.ResourceStrings.LoadString("NEWACCNT_LASTN");
            this.lblFirstName.Text = EDUIRes.ResourceStrings.LoadString("NEWACCNT_FRSTN");
            this.lblMiddle.Text = EDUIRes.ResourceStrings.LoadString("NEWACCNT_MIDN");
            this.lblStreet.Text = EDUIRes.ResourceStrings.LoadString("NEWACCNT_STREET");
            this.lblCity.Text = EDUIRes.ResourceStrings.LoadString("NEWACCNT_CITY");
            this.lblState.Text = EDUIRes.ResourceStrings.LoadString("NEWACCNT_STATE");
            this.lblZip.Text = EDUIRes.ResourceStrings.LoadString("NEWACCNT_ZIP");
            this.lblCountry.Text = EDUIRes.ResourceStrings.LoadString("NEWACCNT_COUNTRY");
            this.lblPhone.Text = EDUIRes.ResourceStrings.LoadString("NEWACCNT_PHONE");
            this.lblFax.Text = EDUIRes.ResourceStrings.LoadString("NEWACCNT_FAX");
            this.btnClearCustomer.Text = EDUIRes.ResourceStrings.LoadString("PANELEDIT_CLEAR");
            this.btnLinkCustomer.Text = EDUIRes.ResourceStrings.LoadString("PANELEDIT_LINK");
        }

        /// <summary>
        /// Unlike the Customer setter, this keeps the given object itself, so later validations
        /// write straight into it and CustomerInfoState compares its ID with the account's. It also
        /// fills the hidden reference box from UserDefined, marks the control dirty and raises
        /// ValueChanged. Setting Text here raises no Validating, so the account's last-modified
        /// stamp is not updated.
        /// </summary>
        internal void SetCustomerInfo(EDUIWorkflowInterfaces.ICustomer SelectedCustomer)
        {
            this.m_Customer = SelectedCustomer;
            this.txtLast.Text = this.CheckNull(this.m_Customer.LastName);
            this.txtFirst.Text = this.CheckNull(this.m_Customer.FirstName);
            this.txtMiddle.Text = this.CheckNull(this.m_Customer.MiddleInitial);
            this.txtStreet.Text = this.CheckNull(this.m_Customer.Street);
            this.txtCity.Text = this.CheckNull(this.m_Customer.City);
            this.txtState.Text = this.CheckNull(this.m_Customer.State);
            this.txtZip.Text = this.CheckNull(this.m_Customer.ZipCode);
            this.txtCountry.Text = this.CheckNull(this.m_Customer.Country);
            this.txtPhone.Text = this.CheckNull(this.m_Customer.Phone);
            this.txtFax.Text = this.CheckNull(this.m_Customer.Fax);
            this.txtReference.Text = this.CheckNull(this.m_Customer.UserDefined);
            this.IsDirty = true;
            if (this.IsDirty && this.ValueChanged != null)
            {
                this.ValueChanged();
            }
        }

        /// <summary>
        /// With no customers loaded it shows a stop message and raises nothing; otherwise the
        /// choice of customer is left to LinkCustomer subscribers.
        /// </summary>
        private void btnLinkCustomer_Click(System.Object sender, System.EventArgs e)
        {
            if (this.Workflow.Customers.Count <= 0)
            {
                MessageBox.Show(this.Workflow.LoadString("1330"), Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Stop);
                return;
            }

            if (this.LinkCustomer != null)
            {
                this.LinkCustomer();
            }
        }

        private void btnClearCustomer_Click(System.Object sender, System.EventArgs e)
        {
            // With no stored customer there is nothing to detach, so only the boxes are emptied.
            // Clearing them raises no Validating, so m_Customer is replaced with an empty copy too.
            if (m_Customer == null || m_Customer.ID <= 0)
            {
                MessageBox.Show(this.Workflow.LoadString("PANELEDIT_DETACH_WARNING"), Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                this.m_Customer = new __UIWorkFlow.CCustomer();
                this.ClearCustomer();
                return;
            }
            // Only a Yes answer replaces the copy and empties the boxes; ValueChanged is then
            // raised without IsDirty being set.
            if (MessageBox.Show(this.Workflow.LoadString("PANELEDIT_DETACHCUSTOMER"), Application.ProductName, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
            {
                this.m_Customer = new __UIWorkFlow.CCustomer();
                this.ClearCustomer();
                if (this.ValueChanged != null)
                {
                    this.ValueChanged();
                }
            }
        }
       

        /// <summary>
        /// The closing handler is hooked here rather than in the constructor because the control is
        /// placed on a form only after construction, and FindForm needs that parent.
        /// </summary>
        private void CustomerInfoControl_Load(object sender, System.EventArgs e)
        {
            this.FindForm().FormClosing += this.ParentFormClosing;
        }

        /// <summary>
        /// Disposing the designer container also disposes errorProvider1, which it owns.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout: txtReference and lblReference are hidden, txtMiddle forces upper case,
        /// errorProvider1 is owned by components and attached to this control, and Load is hooked
        /// so the form-closing cleanup gets registered.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            this.btnClearCustomer = new Button();
            this.btnLinkCustomer = new Button();
            this.txtReference = new TextBox();
            this.lblLastName = new Label();
            this.txtFax = new TextBox();
            this.lblFirstName = new Label();
            this.txtPhone = new TextBox();
            this.lblMiddle = new Label();
            this.txtCountry = new TextBox();
            this.lblStreet = new Label();
            this.txtZip = new TextBox();
            this.lblCity = new Label();
            this.txtState = new TextBox();
            this.lblState = new Label();
            this.txtCity = new TextBox();
            this.lblZip = new Label();
            this.txtStreet = new TextBox();
            this.lblCountry = new Label();
            this.txtMiddle = new TextBox();
            this.lblPhone = new Label();
            this.txtFirst = new TextBox();
            this.lblFax = new Label();
            this.txtLast = new TextBox();
            this.lblReference = new Label();
            this.errorProvider1 = new ErrorProvider(this.components);
            ((ISupportInitialize)(this.errorProvider1)).BeginInit();
            this.SuspendLayout();
            // 
            // btnClearCustomer
            // 
            this.btnClearCustomer.Location = new Point(645, 273);
            this.btnClearCustomer.Margin = new Padding(4, 4, 4, 4);
            this.btnClearCustomer.Name = "btnClearCustomer";
            this.btnClearCustomer.Size = new Size(155, 28);
            this.btnClearCustomer.TabIndex = 69;
            this.btnClearCustomer.Text = "Clear Customer";
            this.btnClearCustomer.UseVisualStyleBackColor = true;
            this.btnClearCustomer.Click += new EventHandler(this.btnClearCustomer_Click);
            // 
            // btnLinkCustomer
            // 
            this.btnLinkCustomer.Location = new Point(461, 273);
            this.btnLinkCustomer.Margin = new Padding(4, 4, 4, 4);
            this.btnLinkCustomer.Name = "btnLinkCustomer";
            this.btnLinkCustomer.Size = new Size(155, 28);
            this.btnLinkCustomer.TabIndex = 68;
            this.btnLinkCustomer.Text = "Link Customer";
            this.btnLinkCustomer.UseVisualStyleBackColor = true;
            this.btnLinkCustomer.Click += new EventHandler(this.btnLinkCustomer_Click);
            // 
            // txtReference
            // 
            this.txtReference.Location = new Point(557, 212);
            this.txtReference.Margin = new Padding(4, 4, 4, 4);
            this.txtReference.Name = "txtReference";
            this.txtReference.Size = new Size(243, 22);
            this.txtReference.TabIndex = 67;
            this.txtReference.Visible = false;
            // 
            // lblLastName
            // 
            this.lblLastName.AutoSize = true;
            this.lblLastName.Location = new Point(11, 20);
            this.lblLastName.Margin = new Padding(4, 0, 4, 0);
            this.lblLastName.Name = "lblLastName";
            this.lblLastName.Size = new Size(35, 17);
            this.lblLastName.TabIndex = 46;
            this.lblLastName.Text = "Last";
            // 
            // txtFax
            // 
            this.txtFax.Location = new Point(557, 172);
            this.txtFax.Margin = new Padding(4, 4, 4, 4);
            this.txtFax.Name = "txtFax";
            this.txtFax.Size = new Size(243, 22);
            this.txtFax.TabIndex = 66;
            // 
            // lblFirstName
            // 
            this.lblFirstName.AutoSize = true;
            this.lblFirstName.Location = new Point(11, 59);
            this.lblFirstName.Margin = new Padding(4, 0, 4, 0);
            this.lblFirstName.Name = "lblFirstName";
            this.lblFirstName.Size = new Size(35, 17);
            this.lblFirstName.TabIndex = 47;
            this.lblFirstName.Text = "First";
            // 
            // txtPhone
            // 
            this.txtPhone.Location = new Point(557, 133);
            this.txtPhone.Margin = new Padding(4, 4, 4, 4);
            this.txtPhone.Name = "txtPhone";
            this.txtPhone.Size = new Size(243, 22);
            this.txtPhone.TabIndex = 65;
            // 
            // lblMiddle
            // 
            this.lblMiddle.AutoSize = true;
            this.lblMiddle.Location = new Point(11, 98);
            this.lblMiddle.Margin = new Padding(4, 0, 4, 0);
            this.lblMiddle.Name = "lblMiddle";
            this.lblMiddle.Size = new Size(30, 17);
            this.lblMiddle.TabIndex = 48;
            this.lblMiddle.Text = "Mid";
            // 
            // txtCountry
            // 
            this.txtCountry.Location = new Point(557, 93);
            this.txtCountry.Margin = new Padding(4, 4, 4, 4);
            this.txtCountry.Name = "txtCountry";
            this.txtCountry.Size = new Size(243, 22);
            this.txtCountry.TabIndex = 64;
            // 
            // lblStreet
            // 
            this.lblStreet.AutoSize = true;
            this.lblStreet.Location = new Point(11, 138);
            this.lblStreet.Margin = new Padding(4, 0, 4, 0);
            this.lblStreet.Name = "lblStreet";
            this.lblStreet.Size = new Size(26, 17);
            this.lblStreet.TabIndex = 49;
            this.lblStreet.Text = "Str";
            // 
            // txtZip
            // 
            this.txtZip.Location = new Point(557, 54);
            this.txtZip.Margin = new Padding(4, 4, 4, 4);
            this.txtZip.Name = "txtZip";
            this.txtZip.Size = new Size(243, 22);
            this.txtZip.TabIndex = 63;
            // 
            // lblCity
            // 
            this.lblCity.AutoSize = true;
            this.lblCity.Location = new Point(11, 177);
            this.lblCity.Margin = new Padding(4, 0, 4, 0);
            this.lblCity.Name = "lblCity";
            this.lblCity.Size = new Size(31, 17);
            this.lblCity.TabIndex = 50;
            this.lblCity.Text = "City";
            // 
            // txtState
            // 
            this.txtState.Location = new Point(557, 15);
            this.txtState.Margin = new Padding(4, 4, 4, 4);
            this.txtState.Name = "txtState";
            this.txtState.Size = new Size(243, 22);
            this.txtState.TabIndex = 62;
            // 
            // lblState
            // 
            this.lblState.AutoSize = true;
            this.lblState.Location = new Point(424, 25);
            this.lblState.Margin = new Padding(4, 0, 4, 0);
            this.lblState.Name = "lblState";
            this.lblState.Size = new Size(41, 17);
            this.lblState.TabIndex = 51;
            this.lblState.Text = "State";
            // 
            // txtCity
            // 
            this.txtCity.Location = new Point(144, 177);
            this.txtCity.Margin = new Padding(4, 4, 4, 4);
            this.txtCity.Name = "txtCity";
            this.txtCity.Size = new Size(243, 22);
            this.txtCity.TabIndex = 61;
            // 
            // lblZip
            // 
            this.lblZip.AutoSize = true;
            this.lblZip.Location = new Point(424, 64);
            this.lblZip.Margin = new Padding(4, 0, 4, 0);
            this.lblZip.Name = "lblZip";
            this.lblZip.Size = new Size(28, 17);
            this.lblZip.TabIndex = 52;
            this.lblZip.Text = "Zip";
            // 
            // txtStreet
            // 
            this.txtStreet.Location = new Point(144, 138);
            this.txtStreet.Margin = new Padding(4, 4, 4, 4);
            this.txtStreet.Name = "txtStreet";
            this.txtStreet.Size = new Size(243, 22);
            this.txtStreet.TabIndex = 60;
            // 
            // lblCountry
            // 
            this.lblCountry.AutoSize = true;
            this.lblCountry.Location = new Point(424, 103);
            this.lblCountry.Margin = new Padding(4, 0, 4, 0);
            this.lblCountry.Name = "lblCountry";
            this.lblCountry.Size = new Size(41, 17);
            this.lblCountry.TabIndex = 53;
            this.lblCountry.Text = "Cntry";
            // 
            // txtMiddle
            // 
            this.txtMiddle.CharacterCasing = CharacterCasing.Upper;
            this.txtMiddle.Location = new Point(353, 95);
            this.txtMiddle.Margin = new Padding(4, 4, 4, 4);
            this.txtMiddle.Name = "txtMiddle";
            this.txtMiddle.Size = new Size(34, 22);
            this.txtMiddle.TabIndex = 59;
            // 
            // lblPhone
            // 
            this.lblPhone.AutoSize = true;
            this.lblPhone.Location = new Point(424, 143);
            this.lblPhone.Margin = new Padding(4, 0, 4, 0);
            this.lblPhone.Name = "lblPhone";
            this.lblPhone.Size = new Size(33, 17);
            this.lblPhone.TabIndex = 54;
            this.lblPhone.Text = "Phn";
            // 
            // txtFirst
            // 
            this.txtFirst.Location = new Point(144, 59);
            this.txtFirst.Margin = new Padding(4, 4, 4, 4);
            this.txtFirst.Name = "txtFirst";
            this.txtFirst.Size = new Size(243, 22);
            this.txtFirst.TabIndex = 58;
            // 
            // lblFax
            // 
            this.lblFax.AutoSize = true;
            this.lblFax.Location = new Point(424, 182);
            this.lblFax.Margin = new Padding(4, 0, 4, 0);
            this.lblFax.Name = "lblFax";
            this.lblFax.Size = new Size(30, 17);
            this.lblFax.TabIndex = 55;
            this.lblFax.Text = "Fax";
            // 
            // txtLast
            // 
            this.txtLast.Location = new Point(144, 20);
            this.txtLast.Margin = new Padding(4, 4, 4, 4);
            this.txtLast.Name = "txtLast";
            this.txtLast.Size = new Size(243, 22);
            this.txtLast.TabIndex = 57;
            // 
            // lblReference
            // 
            this.lblReference.AutoSize = true;
            this.lblReference.Location = new Point(424, 222);
            this.lblReference.Margin = new Padding(4, 0, 4, 0);
            this.lblReference.Name = "lblReference";
            this.lblReference.Size = new Size(30, 17);
            this.lblReference.TabIndex = 56;
            this.lblReference.Text = "Ref";
            this.lblReference.Visible = false;
            // 
            // errorProvider1
            // 
            this.errorProvider1.ContainerControl = this;
            // 
            // CustomerInfoControl
            // 
            this.AutoScaleDimensions = new SizeF(8F, 16F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.btnClearCustomer);
            this.Controls.Add(this.btnLinkCustomer);
            this.Controls.Add(this.txtReference);
            this.Controls.Add(this.lblLastName);
            this.Controls.Add(this.txtFax);
            this.Controls.Add(this.lblFirstName);
            this.Controls.Add(this.txtPhone);
            this.Controls.Add(this.lblMiddle);
            this.Controls.Add(this.txtCountry);
            this.Controls.Add(this.lblStreet);
            this.Controls.Add(this.txtZip);
            this.Controls.Add(this.lblCity);
            this.Controls.Add(this.txtState);
            this.Controls.Add(this.lblState);
            this.Controls.Add(this.txtCity);
            this.Controls.Add(this.lblZip);
            this.Controls.Add(this.txtStreet);
            this.Controls.Add(this.lblCountry);
            this.Controls.Add(this.txtMiddle);
            this.Controls.Add(this.lblPhone);
            this.Controls.Add(this.txtFirst);
            this.Controls.Add(this.lblFax);
            this.Controls.Add(this.txtLast);
            this.Controls.Add(this.lblReference);
            this.Margin = new Padding(4, 4, 4, 4);
            this.Name = "CustomerInfoControl";
            this.Size = new Size(947, 357);
            this.Load += new EventHandler(this.CustomerInfoControl_Load);
            ((ISupportInitialize)(this.errorProvider1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
