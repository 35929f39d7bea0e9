namespace BelveMex
{
	/// <summary>
	/// Rates a master password: none when empty; otherwise one point for each kind of character
	/// used (lower case, upper case, digit, other) and one more at 8 and at 12 characters. Fewer
	/// than 6 characters or up to 2 points is weak, 3 medium, 4 strong, 5 and more best.
	/// </summary>
	public class CPassStr
	{
		public PASSWORD_STRENGTH EvalPwdStrength(string password)
		{
			if (string.IsNullOrEmpty(password))
				return PASSWORD_STRENGTH.PS_NON;
			bool fLower = false, fUpper = false, fDigit = false, fOther = false;
			foreach (char c in password)
			{
				if (char.IsLower(c)) fLower = true;
				else if (char.IsUpper(c)) fUpper = true;
				else if (char.IsDigit(c)) fDigit = true;
				else fOther = true;
			}
			int nPoints = (fLower ? 1 : 0) + (fUpper ? 1 : 0) + (fDigit ? 1 : 0) + (fOther ? 1 : 0)
				+ (password.Length >= 8 ? 1 : 0) + (password.Length >= 12 ? 1 : 0);
			if (password.Length < 6 || nPoints <= 2)
				return PASSWORD_STRENGTH.PS_WEAK;
			if (nPoints == 3)
				return PASSWORD_STRENGTH.PS_MEDIUM;
			return nPoints == 4 ? PASSWORD_STRENGTH.PS_STRONG : PASSWORD_STRENGTH.PS_BEST;
		}
	}
}
