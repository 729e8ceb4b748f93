/*
 * Holds the game's tuning values as public fields so they can be read from and written to XML.
 * Each beer color is carried in XML as a string property: reading it returns the color's
 * ToString() text, and setting it stores a fixed color (SandyBrown for light beer, Brown for
 * dark). Fields with initializers keep those values when the XML leaves them out.
 */
using System.Xml.Serialization;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace DoubleBeerBlaster
{
    public class DBBConfiguration
    {
        public int RoundTime;
        public int ReadyWaitTime;
        public int DrinkTime;
        public float PenaltyAmount;
        public float FillAmount;
        public int MaxBubbles;

        public int BeerRate = 50;

        public float LightBeerRotationSpeed;
        public float DarkBeerRotationSpeed;
        public float LightBeerOpeningAngle;
        public float DarkBeerOpeningAngle;
        public float BeerSpeed = 0.5f;
        public float BeerSize = 0.5f;

        public float DarkBeerVelocityX;
        public float DarkBeerVelocityY;
        public float LightBeerVelocityX;
        public float LightBeerVelocityY;
        public float BubbleSpeed;

        public string SystemLightBeerColor
        {
            set
            {
                LightBeerColor = Color.SandyBrown;
            }
            get
            {
                return LightBeerColor.ToString();
            }
        }
        public string SystemDarkBeerColor
        {
            set
            {
                DarkBeerColor = Color.Brown;
            }
            get
            {
                return DarkBeerColor.ToString();
            }
        }

        /// <summary>
        /// Color fields are excluded from XML; the string properties above stand in for them when
        /// serializing.
        /// </summary>
        [XmlIgnore]
        public Color LightBeerColor;

        [XmlIgnore]
        public Color DarkBeerColor;
    }
}
