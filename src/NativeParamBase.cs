/*
 * Carries the NativeAction that a native request should perform, given by the constructor.
 */
using UnityEngine;

public class NativeParamBase {

    public NativeAction _action;

    public NativeParamBase(NativeAction action)
    {
        _action = action;
    }

}
