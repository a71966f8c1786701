/*
 * Copies the ball list set in the inspector into a static field during Awake.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ProductConfig : MonoBehaviour {
    //小球信息
    public static List<int> balls;
    //小球类型
    public List<int> _balls;
    void Awake()
    {
        balls = _balls;
    }    
}
