/*
 * Alternates two states without reflection. Start launches NormalState, and in the child each
 * state waits one frame and then starts the other as a new coroutine, so the two run in turn every
 * frame.
 */
using System.Collections;
using UnityEngine;

public class CoroutineBase : MonoBehaviour
{
    private void Start()
    {
        StartCoroutine(NormalState());
    }

    protected virtual IEnumerator NormalState()
    {
        yield return null;
    }

    protected virtual IEnumerator ActiveState()
    {
        yield return null;
    }
}

public class CoroutineChild : CoroutineBase
{
    protected override IEnumerator NormalState()
    {
        yield return null;
        StartCoroutine(ActiveState());
    }

    protected override IEnumerator ActiveState()
    {
        yield return null;
        StartCoroutine(NormalState());
    }
}
