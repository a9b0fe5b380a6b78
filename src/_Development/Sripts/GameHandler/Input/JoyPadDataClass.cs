using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

/// <summary>
/// All data which are required for Virtual Joystick mapping.
/// </summary>
 class JoyPadDataClass
    {
        /// <summary>
        /// The constructor sets nothing: images and the touch list start null, the boundaries and
        /// position start at zero.
        /// </summary>
        public JoyPadDataClass()
        {
        }

        public Image VJoyImage { get; set; }
        public Image VJoyStickImage { get; set; }
        public float VJoyImageBoundaryMin { get; set; }
        public float VJoyImageBoundaryMax { get; set; }
        public List<Touch> BeginPointList { get; set; }
        public Vector2 BeginPointPostion { get; set; }
    }
