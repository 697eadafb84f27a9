using UnityEngine;
using System.Collections.Generic;

public delegate void USMStateFunc();
public delegate bool USMLinkFunc();

/// <summary>
/// A named state with optional callbacks; null callbacks are skipped.
/// </summary>
public class USMState
{
    public USMStateFunc OnEnter;
    public USMStateFunc OnUpdate;
    public USMStateFunc OnLateUpdate;
    public USMStateFunc OnFixedUpdate;
    public USMStateFunc OnExit;

    private string name = string.Empty;
    private List<USMLink> links = new List<USMLink>();


    public USMState(string pName)
    {
        name = pName;
    }

    public string GetName()
    {
        return name;
    }

    /// <summary>
    /// Links are tested in the order they were added, and the first to return true wins. Null logic
    /// is logged and not added.
    /// </summary>
    public void LinkTo(string toState, USMLinkFunc logic)
    {
        if (logic == null)
        {
            Debug.Log("UnitySM.AddLink() - The delegate 'logic' cannot be null.");
            return;
        }

        USMLink link = new USMLink();
        link.toState = toState;
        link.logic = logic;

        links.Add(link);
    }

    /// <summary>
    /// An empty string means "stay". CreateState rejects empty names, so no registered state can be
    /// lost this way.
    /// </summary>
    public string ProcessLinks()
    {
        foreach (USMLink link in links)
        {
            if (link.logic() == true)
                return link.toState;
        }

        // no link found
        return string.Empty;
    }
}




internal class USMLink
{
    public string toState;
    public USMLinkFunc logic;
}




/// <summary>
/// The finite state machine component that runs the hsm
/// </summary>
public class UnitySM : MonoBehaviour
{
    public bool showDebugLog;


    //================================================================
    // Data
    //================================================================

    private USMState currentState;
    private Dictionary<string, USMState> stateList = new Dictionary<string, USMState>();

    private string nextState = string.Empty;
    private string lastState = string.Empty;
    private bool hasBegun=false;
    private bool skipUpdatesUntilNextFrame=false;

    //================================================================
    // Functions
    //================================================================

    /// <summary>
    /// Adds a state to this component.
    /// Every state must have a unique name.
    /// </summary>
    public USMState CreateState(string name)
    {
        // An empty or duplicate name is logged and gets back a state that is not registered, so
        // its callbacks never run.
        USMState newState = new USMState(name);

        // Each state needs a unique name
        if (newState.GetName()==string.Empty || stateList.ContainsKey(newState.GetName()))
        {
            Debug.Log("UnitySM.AddState() - Error creating USMState " + newState.GetName() + ": every state must have a unique name.");
            return newState;
        }

        stateList.Add(newState.GetName(), newState);


        return newState;
    }

    public USMState GetState(string name )
    {
        // The dictionary indexer throws KeyNotFoundException for an unknown name.
        return stateList[name];
    }

    /// <summary>
    /// Sets the beginning state for this hsm and starts it.
    /// </summary>
    public void Begin(string beginState)
    {
        // Enters at once and calls OnEnter. hasBegun stays false if the name is unknown.
        nextState = beginState;
        hasBegun = this.InternalSetState();
    }

    /// <summary>
    /// Transitions to a state.
    /// New state will be entered at next Update()
    /// </summary>
    public void SetState(string toState)
    {
        if (hasBegun == false)
            Debug.Log(gameObject.name + " - UnitySM.SetState() - You must call Begin() before using the state machine.");

        // Only records the target; it is entered at the end of the next LateUpdate. A second call
        // before then replaces the first, and the call still records the target even after the
        // warning.
        nextState = toState;
    }

    /// <summary>
    /// Transitions to a state immediately.
    /// New state's OnEnter will be called.
    /// Skip rest of update loop and do not continue the update loop until the next frame
    /// WARNING: This call is heavy-handed.  It should only be used if you have to skip execution until the next frame.
    /// </summary>
    public void ForceSetState(string toState)
    {
        if (hasBegun == false)
            Debug.Log(gameObject.name + " - UnitySM.SetState() - You must call Begin() before using the state machine.");

        nextState = toState;
        // Exits the old state and enters the new one now. LateUpdate and FixedUpdate then do
        // nothing until the next Update clears the flag.
        this.InternalSetState();
        skipUpdatesUntilNextFrame = true;
    }

    /// <summary>
    /// The order is exit the old state, record lastState, switch, enter the new state. An unknown
    /// name clears the pending state, keeps the current one and returns false.
    /// </summary>
    bool InternalSetState()
    {
        // Entering an invalid state!  Handle the error!
        if (stateList.ContainsKey(nextState) == false)
        {
            Debug.Log(gameObject.name + " - UnitySM.InternalSetState() - State not found.  Please add " + nextState + " to the state machine before calling SetState() or Begin().");
            nextState = string.Empty;
            return false;
        }

        // LEAVE current state
        if (currentState != null && currentState.OnExit != null)
            currentState.OnExit();

        // Save last state
        if (currentState != null)
            lastState = currentState.GetName();

        // Now we set the new state
        currentState = stateList[nextState];
        nextState = string.Empty;

        if (showDebugLog)
            Debug.Log(gameObject.name + " - Entering State: " + currentState.GetName());


        // ENTER new state
        if (currentState != null && currentState.OnEnter != null)
            currentState.OnEnter();

        return true;
    }



    //================================================================
    // Unity Events
    //================================================================

    void Update()
    {
        // Clearing here means OnUpdate always runs, even right after ForceSetState.
        skipUpdatesUntilNextFrame = false;

        if (currentState != null)
        {
            // Call user's Update() function if there is one.
            if (currentState.OnUpdate != null)
                currentState.OnUpdate();
        }
    }



    void LateUpdate()
    {
        if (skipUpdatesUntilNextFrame)
            return;

        if (currentState != null)
        {
            // Call user's LateUpdate() function if there is one.
            if (currentState.OnLateUpdate != null)
                currentState.OnLateUpdate();

            // See if we have a transition to another state
            string newState = currentState.ProcessLinks();

            if (newState != string.Empty)
            {
                SetState(newState);
            }
        }

        // Switch to next state if we have one pending
        if (nextState != string.Empty)
        {
            InternalSetState();
        }
    }



    void FixedUpdate()
    {
        if (skipUpdatesUntilNextFrame)
            return;

        if (currentState != null)
        {
            // Call user's FixedUpdate() function if there is one.
            if (currentState.OnFixedUpdate != null)
                currentState.OnFixedUpdate();
        }
    }

    //================================================================
    // Accessors
    //================================================================
    public string GetStateName() { return currentState.GetName(); }
    /// <summary>
    /// Empty until the first transition away from a state. GetStateName throws
    /// NullReferenceException before any state is entered.
    /// </summary>
    public string GetLastStateName() { return lastState; }

}
