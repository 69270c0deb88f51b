/*
 * Declares an empty File class in the LegacySystem.IO namespace.
 */
using System;
using System.IO;
using Object = UnityEngine.Object;

namespace LegacySystem.IO
{
    public class File
    {
    }
}
