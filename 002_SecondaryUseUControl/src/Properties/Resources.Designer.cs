namespace SecondaryUse.Properties
{
    /// <summary>
    /// The program's resources (Resources.resx; the picture is a blank placeholder).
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
                    resourceMan = new global::System.Resources.ResourceManager("SecondaryUse.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        internal static global::System.Drawing.Bitmap Picture
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("Picture"); }
        }
    }
}
