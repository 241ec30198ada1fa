/*
 * Six screen anchor positions, three along the top and three along the bottom.
 */
using UnityEngine;

public enum AdPosition
{
    topLeft, 
    topCenter, 
    topRight, 
    bottomLeft, 
    bottomCenter, 
    bottomRight
} 
