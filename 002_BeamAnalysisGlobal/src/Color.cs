/*
 * Pairs an Android colour with a display name as a Java object, so it can be handed out as an
 * adapter item. Implicit conversions run both ways, and ToColorEntity copies the value and name
 * into a ColorEntity.
 */
using System;
using System.Xml.Serialization;
using Java;
using Android;
using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using static BeamAnalysisGlobal.Utility;

namespace BeamAnalysisGlobal
{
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
        /// Paints, views and the colour settings take the Android colour this wraps.
        /// </summary>
        public static implicit operator Android.Graphics.Color(Color Color) { return Color.Value; }

        /// <summary>
        /// The wrapper built from a bare colour has an empty name.
        /// </summary>
        public static implicit operator Color(Android.Graphics.Color Value) { return new Color("", Value); }

        internal ColorEntity ToColorEntity()
        {
            return new ColorEntity(Value, Name);
        }
    }
}
