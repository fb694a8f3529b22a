/*
 * String extensions that fetch localized text through LocalizationManager.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public static class LocalizationAccessHelperExtensions
{
  public static string T(this string s, params string[] variables)
  {
		return LocalizationManager.Instance.GetLocalized (s, variables);
  }

    public static List<string> ListT(this string s)
    {
        // Splits the localized text on ":::", so "a:::b" gives ["a", "b"], and empty pieces are
        // kept.
        return s.T().Split(new string[] { ":::" }, StringSplitOptions.None).ToList();
    }

}
