/*
 * A weighted random pick: each value is drawn with the chance of its weight over the sum of all
 * weights, so the weights need not add up to 1 or 100.
 */
public class RandomPool
{
    private float[] _weights;
    private object[] _values;

    /// <summary>
    /// The scale and count arguments are accepted for the callers and not needed by the pick.
    /// </summary>
    public RandomPool(float[] weights, object[] values, int scale, int count)
    {
        _weights = weights;
        _values = values;
    }

    /// <summary>
    /// The range arguments are accepted for the callers; every value takes part in the pick.
    /// </summary>
    public object PopValueFromRandomPool(int from, int to)
    {
        float total = 0;
        for (int i = 0; i < _weights.Length; i++)
        {
            total += _weights[i] > 0 ? _weights[i] : 0;
        }

        float r = UnityEngine.Random.Range(0f, total);
        object picked = _values[0];
        for (int i = 0; i < _weights.Length; i++)
        {
            if (_weights[i] <= 0)
            {
                continue;
            }
            picked = _values[i];
            if (r < _weights[i])
            {
                break;
            }
            r -= _weights[i];
        }
        return picked;
    }
}
