/*
 * Maps a stat vector (x strength, y agility, z intelligence) to in-game values, scaling each stat
 * linearly from the 50–100 span onto its own output range.
 */
using UnityEngine;
/// <summary>
/// 候選方案 
/// </summary>
public class AttributeCovertion {

    public Vector3 Attribute(Vector3 _attribute) {       //遊戲裡種族的表現方式方法

        return new Vector3(Strength(_attribute.x), Agility(_attribute.y), Intellegent(_attribute.z));
    }


    public float Agility(float _agility) {              //敏捷
        // Lerp clamps t to 0–1, so values of 50 or less give 5 and values of 100 or more give 8;
        // for example, 75 gives t = 0.5 and a result of 6.5.
        return Mathf.Lerp(5f, 8f, (_agility - 50)/50);
    }

    public float Strength(float _strength) {            //力量
        return Mathf.Lerp(0f, 5f, (_strength - 50) / 50);
    }

    public float Intellegent(float _intellegent) {       //智力
        return Mathf.Lerp(0f, 2f, (_intellegent - 50) / 50);
    }

}
