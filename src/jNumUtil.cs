/// <summary>
/// Numeric helpers: an unclamped inverse lerp, wrapping a number into a range, and an array filled
/// with 0 to n-1.
/// </summary>
public class jNumUtil
{
    public static float InverseLerp(float min, float max, float p)
    {
        float dis = max - min;
        return ((p - min) / dis);
    }

    public static int CycleNumber(int Number, int Value, int Length, int MinValue = 0)
    {
        int MaxValue = (Length + MinValue) - 1;

        Number += Value;
        // Loops until the number is in range, so steps longer than Length wrap fully. For example,
        // Number 4, Value 3 and Length 5 give 7, which becomes 2.
        do
        {
            Number = Number > MaxValue ? Number - Length : Number;
            Number = Number < MinValue ? Number + Length : Number;

        } while (Number > MaxValue || Number < MinValue);

        return Number;
    }

    public static int[] SerialArray(int Lenght)
    {
        int[] arr = new int[Lenght];
        for (int i = 0; i < (arr.Length); i++)
        {
            arr[i] = i;
        }
        return arr;
    }
}
