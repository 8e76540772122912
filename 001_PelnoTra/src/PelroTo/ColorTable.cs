/*
 * Wraps any integer onto a fixed ten-color palette.
 */
using System;
using UnityEngine;

namespace PelroTo
{
    public static class ColorTable
    {
        private static Color[] table = {
        Color.black,
        new Color(0.5f, 0.25f, 0.25f, 1),
        Color.red,
        new Color(1f, 0.5f, 0f, 1),
        Color.yellow,
        Color.green,
        Color.blue,
        new Color(1f, 0f, 1f),
        Color.grey,
        Color.white,
	};

        public static Color Index(int index)
        {
            int i = index % table.Length;
            // C# remainder keeps the dividend's sign, so -1 % 10 is -1; adding 10 gives 9, the
            // last color.
            if (i < 0) i += table.Length;
            return table[i];
        }
    }
}
