/*
 * Keeps undo and redo histories as two stacks. Undo moves the newest action to the redo stack, and
 * redo moves it back. Each returns the moved action, or default when its stack is empty.
 */
using System.Collections.Generic;

public class UnReDo<T>
{
    Stack<T> UnActions;
    Stack<T> ReActions;

    int ActionsLimit;

    public UnReDo()
    {
        UnActions = new Stack<T>();
        ReActions = new Stack<T>();
        // -1 means no limit, since Count never equals it.
        ActionsLimit = -1;
    }

    public UnReDo(int ActionsLimit)
    {
        UnActions = new Stack<T>(ActionsLimit);
        ReActions = new Stack<T>(ActionsLimit);

        this.ActionsLimit = ActionsLimit;
    }

    public void PushAction(T action)
    {
        // A new action starts a new history, so what was undone before can't be redone.
        ReActions.Clear();
        PushAction(UnActions, action);
    }

    private void PushAction(Stack<T> Actions, T action)
    {
        // At the limit the stack is rebuilt without its oldest item. ToArray lists the top first,
        // so pushing from the second-to-last index back to 0 keeps the order. For example, limit 3
        // holding a, b, c becomes b, c, then d is pushed.
        if (Actions.Count == ActionsLimit)
        {
            T[] actions = Actions.ToArray();

            Actions.Clear();
            for (int i = actions.Length - 2; i >= 0; i--)
            {
                Actions.Push(actions[i]);
            }
        }
        Actions.Push(action);
    }

    public T UnDo()
    {
        T action = default(T);
        if (UnActions.Count > 0)
        {
            action = UnActions.Pop();
            PushAction(ReActions, action);
        }
        return action;
    }

    public T ReDo()
    {
        T action = default(T);
        if (ReActions.Count > 0)
        {
            action = ReActions.Pop();
            PushAction(UnActions, action);
        }
        return action;
    }

    public int ReDoActions
    {
        get { return ReActions.Count; }
    }

    public int UnDoActions
    {
        get { return UnActions.Count; }
    }

}
