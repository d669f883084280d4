namespace UseDBAccess.Properties
{
    /// <summary>
    /// The resources of UseDBAccess (Resources.resx; the images are blank placeholders).
    /// </summary>
    internal class Resources
    {
        private static global::System.Resources.ResourceManager resourceMan;

        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                {
                    resourceMan = new global::System.Resources.ResourceManager("UseDBAccess.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        internal static global::System.Drawing.Bitmap Add
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("Add"); }
        }

        internal static global::System.Drawing.Bitmap Delete
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("Delete"); }
        }

        internal static global::System.Drawing.Bitmap Print
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("Print"); }
        }

        internal static global::System.Drawing.Bitmap Next
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("Next"); }
        }

        internal static global::System.Drawing.Bitmap Loading
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("Loading"); }
        }
    }
}
