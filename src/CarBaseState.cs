/*
 * Base for car states, giving empty OnEnter, OnUpdate and OnExit hooks for subclasses to override.
 */
using UnityEngine;
public class CarBaseState
{
    protected Car car;

    public virtual void OnEnter()
    {
    }

    public virtual void OnUpdate()
    {
    }

    public virtual void OnExit()
    {
    }
}
