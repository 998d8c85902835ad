/*
 * Dialog that collects a name and a numeric ID for a new platform. SetExistedPlatforms must be
 * called before the dialog is shown: Load uses the list to suggest the first free ID, and the OK
 * handler rejects IDs or names already in it. The Platform property builds a new object from the
 * fields each time it is read.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using sessioninterfaces.ComputerCollectionTypes;

namespace EllaVan.ComputerCollectionCRProviderType.Forms
{
    public partial class PlatformEditor : Form
    {
        public PlatformEditor()
        {
            InitializeComponent();
        }

        public Platform Platform 
        { 
            get 
            {
                Platform platform = new Platform();
                // Every platform created through this editor is marked IsSyslog.
                platform.IsSyslog = true;
                platform.ID = (int)PlatformID.Value;
                platform.Name= PlatformName.Text;
                
                return platform; 
            } 
        }

        public void SetExistedPlatforms(IEnumerable<Platform> platforms)
        {
            // Clearing first means each call replaces the previous list instead of adding to it.
            existedPlatformIDs.Clear(); 
            existedPlatformNames.Clear();
            

            foreach (Platform pl in platforms)
            {
                existedPlatformIDs.Add(pl.ID);
                existedPlatformNames.Add(pl.Name);

            }
            existedPlatformIDs.Sort();
            
        
        }

        private void PlatformEditor_Load(object sender, EventArgs e)
        { 
            // With no existing platforms, the designer default of 100 stays.
            if (existedPlatformIDs.Count > 0)
            {
                existedPlatformIDs.Sort();
                int firstUnderBound = (int)PlatformID.Minimum;
                // Starts at Minimum and steps past taken IDs. For example, with 100, 101 and 103
                // taken, it stops at 102.
                for (; existedPlatformIDs.Contains(firstUnderBound) && (decimal)firstUnderBound <= PlatformID.Maximum; firstUnderBound++) ;

                PlatformID.Value = firstUnderBound;
            }
        }
    }
}
