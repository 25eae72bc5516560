/*
 * Exception type that adds no members or data of its own beyond what Exception already provides.
 */
using System;

namespace Galvezo.Utility
{
    public class AssetBundleFormatException : Exception
    {
    }
}
