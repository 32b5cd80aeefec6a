namespace CalleVo.Properties
{
    /// <summary>
    /// Strongly typed access to the launcher's resources (Properties/Resources.resx).
    /// </summary>
    internal class Resources
    {
        private static System.Resources.ResourceManager resourceMan;

        internal static System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                    resourceMan = new System.Resources.ResourceManager("CalleVo.Properties.Resources", typeof(Resources).Assembly);
                return resourceMan;
            }
        }

        internal static System.Drawing.Bitmap WELTEVIALogoSmall
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("WELTEVIALogoSmall"); }
        }
    }
}
