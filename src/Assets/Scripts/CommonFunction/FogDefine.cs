/*
 * Serializable fog and ambient light settings tagged by an int style. Colors are stored as
 * separate float channels, and the fog mode is held as a string.
 */
using System;

[Serializable]
    public struct FogConfig
    {
        public int style;

        public bool fogSwitch;
        public float fogColorA;
        public float fogColorR;
        public float fogColorG;
        public float fogColorB;
        public string fogMode;
        public float fogDensity;
        public float fogStart;
        public float fogEnd;
        public float ambientLightA;
        public float ambientLightR;
        public float ambientLightG;
        public float ambientLightB;
    }
