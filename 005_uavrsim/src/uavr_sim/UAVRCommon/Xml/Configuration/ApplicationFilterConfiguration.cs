namespace Configuration
{
    using System;
    using System.Text;

    /* Application filtering configuration. Containing 2 filtering list configurations:
     * one for included and another for excluded applications
     */
    [Serializable]
    public class ApplicationFilterConfiguration
    {
        public ApplicationFilterList includeList = new ApplicationFilterList();
        public ApplicationFilterList excludeList = new ApplicationFilterList();

        /// <summary>
        /// A disabled list prints "&lt;disabled&gt;" instead of its items.
        /// </summary>
        public override string ToString()
        {
            var builder = new StringBuilder();
            builder.AppendLine(string.Format("Include list: {0}", includeList));
            builder.AppendLine(string.Format("Exclude list: {0}", excludeList));
            return builder.ToString();
        }
    }
}
