// Stands in for MMC 3.0 (Microsoft Management Console, managed SDK Microsoft.ManagementConsole.dll), which is not here:
// the types and members that the EllaVan snap-in parts call, written from those calls. Host/ConsoleWindow plays mmc.exe.
using System;
using System.Collections.Generic;
using System.Drawing;

namespace Microsoft.ManagementConsole
{
    /// <summary>
    /// Marks the snap-in class that the console creates (through its parameterless constructor).
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public sealed class SnapInSettingsAttribute : Attribute
    {
        private readonly string guid;

        public SnapInSettingsAttribute(string guid)
        {
            this.guid = guid;
        }

        public string Guid
        {
            get { return guid; }
        }

        public string DisplayName { get; set; }
    }

    /// <summary>
    /// A snap-in: its root scope node, its small images and the console it runs in.
    /// The stand-in console hosts one snap-in at a time: nodes and views belong to the one created last.
    /// </summary>
    public class SnapIn
    {
        private static SnapIn current;

        private readonly SnapInImageList smallImages = new SnapInImageList();
        private readonly Advanced.Console console = new Advanced.Console();
        private ScopeNode rootNode;

        public SnapIn()
        {
            current = this;
        }

        internal static SnapIn Current
        {
            get { return current; }
        }

        public ScopeNode RootNode
        {
            get { return rootNode; }
            set
            {
                rootNode = value;
                Changes.Raise(this);
            }
        }

        public SnapInImageList SmallImages
        {
            get { return smallImages; }
        }

        public Advanced.Console Console
        {
            get { return console; }
        }

        /// <summary>
        /// Called once after the console has created the snap-in.
        /// </summary>
        protected virtual void OnInitialize()
        {
        }

        internal void Initialize()
        {
            OnInitialize();
        }
    }

    /// <summary>
    /// The images that nodes name by index (ImageIndex, SelectedImageIndex).
    /// </summary>
    public sealed class SnapInImageList
    {
        private readonly List<Icon> icons = new List<Icon>();

        internal event EventHandler Changed;

        public int Count
        {
            get { return icons.Count; }
        }

        public void Add(Icon icon)
        {
            icons.Add(icon);
            if (Changed != null)
                Changed(this, EventArgs.Empty);
        }

        internal Icon this[int index]
        {
            get { return icons[index]; }
        }
    }
}
