/*
 * Exception type that adds no members or data of its own beyond what Exception provides.
 */
using System;

namespace Galvezo.Utility
{
    public class DuplicatedSingletonInstanceException : Exception
    {
    }
}
