/*
 * Runs a small state machine on coroutines. NextState appends "State" to the current state's name,
 * finds that non-public instance method by reflection and starts the iterator it returns. In the
 * child class, each state waits one frame, switches to the other state and calls NextState, so
 * Normal and Active take turns every frame.
 */
using System.Collections;
using System.Reflection;
using UnityEngine;

public class NextBase : MonoBehaviour
{
    protected enum States
    {
        Normal,
        Active
    }

    protected States state;

    private void Start()
    {
        NextState();
    }

    protected void NextState()
    {
        // Each States value needs a matching non-public instance method named value plus "State",
        // for example Normal maps to NormalState; otherwise stateMethod is null.
        var stateMethod = GetType().GetMethod(state + "State", BindingFlags.NonPublic | BindingFlags.Instance);
        StartCoroutine((IEnumerator)stateMethod.Invoke(this, null));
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

public class NextChild : NextBase
{
    protected override IEnumerator NormalState()
    {
        yield return null;

        state = States.Active;
        NextState();
    }

    protected override IEnumerator ActiveState()
    {
        yield return null;

        state = States.Normal;
        NextState();
    }
}
