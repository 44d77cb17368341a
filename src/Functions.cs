using System.Text;

/// <summary>Small text helpers.</summary>
public static class Functions
{
	/// <summary>Groups digits by three from the right with a space: "1234567" gives "1 234 567".</summary>
	public static string GetSpaceToCPAmount(string digits)
	{
		StringBuilder spaced = new StringBuilder();
		for (int i = 0; i < digits.Length; i++)
		{
			if (i > 0 && (digits.Length - i) % 3 == 0)
			{
				spaced.Append(' ');
			}
			spaced.Append(digits[i]);
		}
		return spaced.ToString();
	}
}
