/// <summary>
/// A node of a monster's decision tree. An action node runs its action; a decision node asks its
/// question and searches its left child on true and its right child on false.
/// </summary>
public class DecisionTree
{
    public delegate bool Decision();
    public delegate void Action();

    private Decision decision;
    private Action action;
    private DecisionTree left;
    private DecisionTree right;

    public void SetDecision(Decision decision)
    {
        this.decision = decision;
    }

    public void SetAction(Action action)
    {
        this.action = action;
    }

    public void SetLeft(DecisionTree left)
    {
        this.left = left;
    }

    public void SetRight(DecisionTree right)
    {
        this.right = right;
    }

    public void Search()
    {
        if (action != null)
        {
            action();
        }
        else if (decision())
        {
            left.Search();
        }
        else
        {
            right.Search();
        }
    }
}
