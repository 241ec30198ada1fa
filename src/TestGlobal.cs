/*
 * Keeps one static ArrayList that all code shares, not tied to any instance.
 */
using System.Collections;
using UnityEngine;

public class TestGlobal : MonoBehaviour
{
    public static ArrayList globalStaticArray = new ArrayList();
}
