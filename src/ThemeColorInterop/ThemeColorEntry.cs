/*
 * Reads theme colors from uxtheme.dll through ordinal imports. GetAll caches one entry per theme
 * index reported by GetThemeCount, and SelectCurrent marks the entry for the current index as the
 * single active one in static state. ResolveColor maps a color name to a color type, and ToColor
 * then reads that type from the entry's own color set as a WPF Color.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Windows.Media;

namespace ThemeColorInterop
{
    internal class ThemeColorEntry
    {
        /// <summary>
        /// Imports are bound by ordinal rather than by export name, so the method names below are
        /// only local labels.
        /// </summary>
        private static class UxThemeNative
        {
            [DllImport("uxtheme.dll", EntryPoint = "#98", CharSet = CharSet.Auto, CallingConvention = CallingConvention.StdCall)]
            public static extern uint GetCurrentThemeIndex(bool forceReload, bool skipCheck);
            [DllImport("uxtheme.dll", EntryPoint = "#94", CharSet = CharSet.Auto, CallingConvention = CallingConvention.StdCall)]
            public static extern uint GetThemeCount();
            [DllImport("uxtheme.dll", EntryPoint = "#95", CharSet = CharSet.Auto, CallingConvention = CallingConvention.StdCall)]
            public static extern uint GetThemeColor(uint colorSet, uint colorType, bool ignoreHighContrast, uint cacheMode);
            [DllImport("uxtheme.dll", EntryPoint = "#96", CharSet = CharSet.Auto, CallingConvention = CallingConvention.StdCall)]
            public static extern uint GetColorTypeFromName(IntPtr name);
            [DllImport("uxtheme.dll", EntryPoint = "#100", CharSet = CharSet.Auto, CallingConvention = CallingConvention.StdCall)]
            public static extern IntPtr GetThemeNamePointer(uint index);
        }

        /// <summary>
        /// Filled once by GetAll and then returned as is, so all callers share the same array.
        /// </summary>
        private static ThemeColorEntry[] entries;

        private static ThemeColorEntry current;

        /// <summary>
        /// The theme index this entry was created with; it is passed as the color set to
        /// GetThemeColor.
        /// </summary>
        private readonly uint colorSet;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private bool isActive;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static ThemeColorEntry[] GetAll()
        {
            if (entries != null)
            {
                return entries;
            }
            // With a count of zero, an empty array is cached, and later calls return it without
            // asking the native side again.
            uint count = UxThemeNative.GetThemeCount();
            List<ThemeColorEntry> list = new List<ThemeColorEntry>();
            for (uint i = 0u; i < count; i++)
            {
                list.Add(new ThemeColorEntry(i, false));
            }
            SetAll(list.ToArray());
            return entries;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void SetAll(ThemeColorEntry[] value)
        {
            entries = value;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static ThemeColorEntry SelectCurrent()
        {
            uint index = UxThemeNative.GetCurrentThemeIndex(false, false);
            // The native index is clamped to the last entry, so with three entries an index of 7
            // selects entry 2; the second GetAll call returns the cached array.
            SetCurrent(GetAll()[Math.Min((long)index, GetAll().Length - 1)]);
            return current;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void SetCurrent(ThemeColorEntry value)
        {
            // Clearing the old entry before setting the new one keeps at most one entry active
            // through this path, and reselecting the same entry leaves it active.
            if (current != null)
            {
                current.SetActive(false);
            }
            value.SetActive(true);
            current = value;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool IsActive()
        {
            return isActive;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SetActive(bool value)
        {
            isActive = value;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Color ResolveColor(string name)
        {
            IntPtr namePointer = IntPtr.Zero;
            uint colorType;
            try
            {
                // The unmanaged copy is freed in the finally block whether GetColorTypeFromName
                // returns or the failure check throws.
                namePointer = Marshal.StringToHGlobalUni(JallaLio.StringResources.GetString(34) + name);
                colorType = UxThemeNative.GetColorTypeFromName(namePointer);
                // uint.MaxValue marks an unknown name, which is rejected with an exception instead
                // of being read as a color.
                if (colorType == uint.MaxValue)
                {
                    throw new InvalidOperationException();
                }
            }
            finally
            {
                if (namePointer != IntPtr.Zero)
                {
                    Marshal.FreeHGlobal(namePointer);
                }
            }
            return ToColor(colorType);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Color ToColor(uint colorType)
        {
            uint color = UxThemeNative.GetThemeColor(colorSet, colorType, false, 0u);
            // The native value keeps red in the low byte: for 0xFF3366CC this gives alpha 255, red
            // 0xCC, green 0x66 and blue 0x33.
            return Color.FromArgb((byte)((color & 0xFF000000u) >> 24), (byte)(color & 0xFF), (byte)((color & 0xFF00) >> 8), (byte)((color & 0xFF0000) >> 16));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private ThemeColorEntry(uint index, bool active)
        {
            colorSet = index;
            SetActive(active);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<string> GetThemeNames()
        {
            List<string> names = new List<string>();
            // Probes a fixed range of 4095 indices and skips those that return null; the result
            // does not depend on this entry's color set.
            for (uint index = 0u; index < 4095; index++)
            {
                IntPtr namePointer = UxThemeNative.GetThemeNamePointer(index);
                if (namePointer != IntPtr.Zero)
                {
                    // The returned address holds a pointer to the UTF-16 name, so it is
                    // dereferenced once before the string is read.
                    IntPtr name = (IntPtr)Marshal.PtrToStructure(namePointer, typeof(IntPtr));
                    names.Add(Marshal.PtrToStringUni(name));
                }
            }
            return names;
        }
    }
}
