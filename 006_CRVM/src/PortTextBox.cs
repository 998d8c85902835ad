/*
 * A text box whose validation handler rejects text that does not parse as an int by cancelling
 * validation and showing an error box.
 */
using System;
using System.ComponentModel;
 using System.Windows.Forms;

public sealed class PortTextBox : System.Windows.Forms.TextBox
{

    private void Input_Validating(object sender,
        System.ComponentModel.CancelEventArgs e)
    {
        try
        {
            // int.Parse throws on empty text, non-digits or values outside Int32 range; the parsed
            // value is not kept.
            int numVal = int.Parse(this.Text);
         }                
         catch (Exception)
         { 
             e.Cancel = true;
             System.Windows.Forms.MessageBox.Show(Resources2.GetResourceText28(),
                 Resources2.GetResourceText35(),
                 System.Windows.Forms.MessageBoxButtons.OK,
                 System.Windows.Forms.MessageBoxIcon.Error);
         }

    }
    
}
