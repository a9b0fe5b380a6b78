/*
 * Stores one keyboard binding of four movement keys and two action keys, which are usually filled
 * in a single call to the setter method.
 */
using UnityEngine;


// All data which are required for keyboard mapping
    class KeyBoardDataClass
    {
        public KeyBoardDataClass()
		{
		}

        public KeyCode MoveUp { get; set; }
        public KeyCode MoveDown { get; set; }
        public KeyCode MoveRight { get; set; }
        public KeyCode MoveLeft { get; set; }
        public KeyCode Action1 { get; set; }
        public KeyCode Action2 { get; set; }


        /// <summary>
        /// The arguments run up, down, left, right, so left comes before right here, unlike the
        /// order of the property declarations.
        /// </summary>
        public void setKeyBoardKeyCode( KeyCode _moveUp, KeyCode _moveDown, KeyCode _moveLeft
            , KeyCode _moveRight, KeyCode _action1, KeyCode _action2 )
        {
            MoveUp = _moveUp;
            MoveDown = _moveDown;
            MoveLeft = _moveLeft;
            MoveRight = _moveRight;
            Action1 = _action1;
            Action2 = _action2;
        }
    }
