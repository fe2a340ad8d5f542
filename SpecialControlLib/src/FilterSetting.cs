/*
 * Holds two string lists, Shapes and Ranges, both created empty.
 */
using System;
using System.Collections.Generic;

namespace PRIRALIA.SpecialControlLib
{
    public class FilterSetting
    {
        public List<String> Shapes=new List<string>();
        public List<String> Ranges = new List<string>();
    }
}
