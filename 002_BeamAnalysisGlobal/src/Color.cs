using System;
using System.Xml.Serialization;
using Java;
using Android;
using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using Utility;

namespace BeamAnalysisGlobal
{
    /// <summary>
    /// Named colour wrapped as a Java object so it can be returned from an Android adapter.
    /// </summary>
    public class Color : Java.Lang.Object
    {
        public Android.Graphics.Color Value;
        public string Name = "";

        public Color() { }

        public Color(string Name, Android.Graphics.Color Value)
        {
            this.Name = Name;
            this.Value = Value;
        }

        /// <summary>
        /// Note the argument order: value first, then name.
        /// </summary>
        internal ColorEntity ToColorEntity()
        {
            return new ColorEntity(Value, Name);
        }
    }
}
