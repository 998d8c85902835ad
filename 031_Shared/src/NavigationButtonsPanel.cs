/*
 * Holds the wizard's Previous, Next, Finish and Cancel buttons in a right-to-left flow panel and
 * passes their clicks to the WizardSheet form that contains it. Callers enable, focus, show,
 * relabel or fetch one button by NavButtonType, and each of these methods uses the same four-way
 * switch. Button captions come from the localized resources, and the fonts are set again from
 * Policy when system colors change.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using EllaVan.SqlWizard.WizardFramework;
using EllaVan.SqlWizard.WizardFramework.Pages;

internal sealed class NavigationButtonsPanel : FlowLayoutPanel
{
    private Button _cancelButton;

    private Button _finishButton;

    private Button _nextButton;

    private Button _prevButton;

    protected override void Dispose(bool disposing)
    {
        base.Dispose(disposing);
    }

    public void EnableNavButton(NavButtonType buttonType, bool enable)
    {
        NavButtonType navButtonType = buttonType;
        switch (navButtonType)
        {
            case NavButtonType.Previous:
            {
                this._prevButton.Enabled = enable;
                return;
            }
            case NavButtonType.Next:
            {
                this._nextButton.Enabled = enable;
                return;
            }
            case NavButtonType.Finish:
            {
                this._finishButton.Enabled = enable;
                return;
            }
            case NavButtonType.Cancel:
            {
                this._cancelButton.Enabled = enable;
                return;
            }
            default:
            {
                return;
            }
        }
    }

    public void FocusNavButton(NavButtonType buttonType)
    {
        NavButtonType navButtonType = buttonType;
        switch (navButtonType)
        {
            case NavButtonType.Previous:
            {
                this._prevButton.Focus();
                return;
            }
            case NavButtonType.Next:
            {
                this._nextButton.Focus();
                return;
            }
            case NavButtonType.Finish:
            {
                this._finishButton.Focus();
                return;
            }
            case NavButtonType.Cancel:
            {
                this._cancelButton.Focus();
                return;
            }
            default:
            {
                return;
            }
        }
    }

    public Button GetButton(NavButtonType buttonType)
    {
        NavButtonType navButtonType = buttonType;
        switch (navButtonType)
        {
            case NavButtonType.Previous:
            {
                return this._prevButton;
            }
            case NavButtonType.Next:
            {
                return this._nextButton;
            }
            case NavButtonType.Finish:
            {
                return this._finishButton;
            }
            case NavButtonType.Cancel:
            {
                return this._cancelButton;
            }
        }
        // A NavButtonType that none of the cases match returns the Next button rather than null.
        // The other switch methods do nothing in that case.
        return this._nextButton;
    }

    /// <summary>
    /// The cast requires the panel to sit on a WizardSheet form, because FindForm returns whatever
    /// form hosts it. All four click handlers rely on this.
    /// </summary>
    private WizardSheet GetParentWizardSheet()
    {
        return (WizardSheet)this.FindForm();
    }

    /// <summary>
    /// Buttons are added in the order Cancel, Finish, Next, Previous. With FlowDirection
    /// RightToLeft the first one added sits rightmost, so on screen they read Previous, Next,
    /// Finish, Cancel from left to right. Finish carries DialogResult.OK, so on a modally shown
    /// form its click also sets the form's result to OK. Tab order follows TabIndex 0 to 3, from
    /// Previous to Cancel.
    /// </summary>
    private void InitializeComponent()
    {
        this._prevButton = new Button();
        this._nextButton = new Button();
        this._finishButton = new Button();
        this._cancelButton = new Button();
        base.SuspendLayout();
        this._prevButton.AutoSize = true;
        this._prevButton.Dock = DockStyle.Right;
        this._prevButton.Location = new Point(35, 35);
        this._prevButton.Margin = new Padding(0);
        this._prevButton.Name = "_prevButton";
        this._prevButton.Size = new Size(75, 23);
        this._prevButton.TabIndex = 0;
        this._prevButton.Text = Localization.TORTALOR_RAP_NavButtonPreviousText;
        this._prevButton.Click += new EventHandler(this.OnPrevButtonClick);
        this._nextButton.AutoSize = true;
        this._nextButton.Dock = DockStyle.Right;
        this._nextButton.Location = new Point(113, 35);
        this._nextButton.Margin = new Padding(3, 0, 0, 0);
        this._nextButton.Name = "_nextButton";
        this._nextButton.Size = new Size(75, 23);
        this._nextButton.TabIndex = 1;
        this._nextButton.Text = Localization.TORTALOR_RAP_NavButtonNextText;
        this._nextButton.Click += new EventHandler(this.OnNextButtonClick);
        this._finishButton.AutoSize = true;
        this._finishButton.DialogResult = System.Windows.Forms.DialogResult.OK;
        this._finishButton.Dock = DockStyle.Right;
        this._finishButton.Location = new Point(31, 12);
        this._finishButton.Margin = new Padding(7, 0, 0, 0);
        this._finishButton.Name = "_finishButton";
        this._finishButton.Size = new Size(75, 23);
        this._finishButton.TabIndex = 2;
        this._finishButton.Text = Localization.TORTALOR_RAP_NavButtonFinishText;
        this._finishButton.Click += new EventHandler(this.OnFinishButtonClick);
        this._cancelButton.AutoSize = true;
        this._cancelButton.Dock = DockStyle.Right;
        this._cancelButton.Location = new Point(113, 12);
        this._cancelButton.Margin = new Padding(7, 0, 0, 0);
        this._cancelButton.Name = "_cancelButton";
        this._cancelButton.Size = new Size(75, 23);
        this._cancelButton.TabIndex = 3;
        this._cancelButton.Text = Localization.TORTALOR_RAP_NavButtonCancelText;
        this._cancelButton.Click += new EventHandler(this.OnCancelButtonClick);
        this.AutoSize = true;
        this.Controls.Add(this._cancelButton);
        this.Controls.Add(this._finishButton);
        this.Controls.Add(this._nextButton);
        this.Controls.Add(this._prevButton);
        base.FlowDirection = FlowDirection.RightToLeft;
        this.Margin = new Padding(0);
        this.Padding = new Padding(0, 12, 12, 9);
        this.Size = new Size(200, 47);
        base.ResumeLayout(false);
        base.PerformLayout();
    }

    private void OnCancelButtonClick(object sender, EventArgs e)
    {
        this.GetParentWizardSheet().OnCancelButtonClick(sender, e);
    }

    private void OnFinishButtonClick(object sender, EventArgs e)
    {
        this.GetParentWizardSheet().OnFinishButtonClick(sender, e);
    }

    /// <summary>
    /// The Next click goes to the sheet's OnNavButtonClick, not to a method named for Next.
    /// </summary>
    private void OnNextButtonClick(object sender, EventArgs e)
    {
        this.GetParentWizardSheet().OnNavButtonClick(sender, e);
    }

    private void OnPrevButtonClick(object sender, EventArgs e)
    {
        this.GetParentWizardSheet().OnPrevButtonClick(sender, e);
    }

    /// <summary>
    /// Applies Policy's regular font to all four buttons again before the base handler runs. Policy
    /// builds that font once, so the same Font instance is set each time.
    /// </summary>
    protected override void OnSystemColorsChanged(EventArgs e)
    {
        Policy.SetRegularFont(this._prevButton);
        Policy.SetRegularFont(this._nextButton);
        Policy.SetRegularFont(this._finishButton);
        Policy.SetRegularFont(this._cancelButton);
        base.OnSystemColorsChanged(e);
    }

    public void SetNavButtonText(NavButtonType buttonType, string text)
    {
        NavButtonType navButtonType = buttonType;
        switch (navButtonType)
        {
            case NavButtonType.Previous:
            {
                this._prevButton.Text = text;
                return;
            }
            case NavButtonType.Next:
            {
                this._nextButton.Text = text;
                return;
            }
            case NavButtonType.Finish:
            {
                this._finishButton.Text = text;
                return;
            }
            case NavButtonType.Cancel:
            {
                this._cancelButton.Text = text;
                return;
            }
            default:
            {
                return;
            }
        }
    }

    public void ShowNavButton(NavButtonType buttonType, bool visible)
    {
        NavButtonType navButtonType = buttonType;
        switch (navButtonType)
        {
            case NavButtonType.Previous:
            {
                this._prevButton.Visible = visible;
                return;
            }
            case NavButtonType.Next:
            {
                this._nextButton.Visible = visible;
                return;
            }
            case NavButtonType.Finish:
            {
                this._finishButton.Visible = visible;
                return;
            }
            case NavButtonType.Cancel:
            {
                this._cancelButton.Visible = visible;
                return;
            }
            default:
            {
                return;
            }
        }
    }
}
