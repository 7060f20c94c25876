/*
 * Data shapes for a layout file: a list of named, typed definitions, each carrying its own list of
 * name and value pairs.
 */
using System;
using System.Collections.Generic;

namespace Assets.Scripts.Theme
{
    public class LayoutData
    {
        public string Name { get; set; }

        public string Value { get; set; }
    }

    public class LayoutDefinition
    {
        public string Name { get; set; }

        public string Type { get; set; }

        public List<LayoutData> Data { get; set; }
    }

    public class LayoutFile
    {

        public List<LayoutDefinition> Layout { get; set; }
    }

}
