using System;

namespace Raltato
{
	/// <summary>
	/// An additional charge of an invoice, such as a tax: a percentage of the subtotal or a fixed
	/// sum. Only included charges are added to the invoice.
	/// </summary>
	public class clsCharge
	{
		#region Global Variables

		public string	Name = "";
		public decimal	Amount;
		public bool		Percentage = true;
		public bool		Included = true;

		#endregion

		#region Public Methods

		/// <summary>
		/// The charge on the given subtotal, rounded to cents: 20 percent of 80.00 gives 16.00.
		/// </summary>
		public decimal GetAmount(decimal subtotal)
		{
			if (this.Percentage)
			{
				return Math.Round(subtotal * this.Amount / 100, 2, MidpointRounding.AwayFromZero);
			}
			return this.Amount;
		}

		/// <summary>
		/// The text of the charge in the list of additional charges and on the invoice.
		/// </summary>
		public override string ToString()
		{
			if (this.Percentage)
			{
				return this.Name + " (" + this.Amount.ToString("0.##") + "%)";
			}
			return this.Name + " (" + this.Amount.ToString("N2") + ")";
		}

		#endregion
	}
}
