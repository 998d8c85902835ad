using System;
using System.Xml;
using System.Xml.XPath;
using EllaVanLib;
using SPAdmin.Reflection.Creating;


static class AttributeLookup
{
    #region Support Methods
    public static string ResolveFarmSetting(FarmSimpleObject commonObject, XmlNode xnl)
    {

        if (xnl.ChildNodes.Count <= 0)
            return commonObject.GetNameSafe();


        string commonObjectName = commonObject.GetNameSafe().ToLower();

        foreach (XmlNode chengeNode in xnl)
        {
            if (chengeNode.Attributes == null)
                continue;
            XmlNode xn = chengeNode.Attributes["CheckValue"];
            XmlNode xn2 = chengeNode.Attributes["Value"];
            if (xn != null && xn2 != null)
            {
                if (xn.Value.ToLower() == commonObjectName)
                {
                    return xn2.Value;
                }
            }
        }



        return commonObject.GetNameSafe();
    }

    #endregion

}
