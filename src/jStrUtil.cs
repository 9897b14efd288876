/// <summary>
/// String helpers that count a character, mask a string and strip a character. Each walks the
/// characters one at a time and builds its result by concatenation.
/// </summary>
public class jStrUtil
{
	public static int CharCount(string str,char character)
	{
		int count = 0;
		foreach(char ch in str.ToCharArray())
		{
			if(ch == character)
			{
				count++;
			}
		}
		return count;
	}

    public static string ReplaceExcept(string str, char ex, char r)
    {
        char[] chars = str.ToCharArray();
        string newStr = "";

        foreach (char ch in chars)
        {
            if (ch == ex)
            {
                newStr += ch;
                continue;
            }
            switch (ch)
            {
                case 'i':
                case 'l':
                case 'I':
                    newStr += "-";
                    break;
                default:
                    newStr += r;
                    break;
            }
        }
        return newStr;
    }

    public static string RemoveChar(string str, char r)
    {
        char[] chars = str.ToCharArray();
        string newStr = "";
        foreach (char ch in chars)
        {
            if (ch != r)
                newStr += ch;
        }
        return newStr;
    }
}
