/*
 * Holds a replaceable in-memory list of banks for case-insensitive lookup by name, plus a fixed
 * map from short bank codes to bank names.
 */
using ZALREVIA.Payments.Models;
using System.Collections.Generic;
using System.Linq;

namespace ZALREVIA.Payments.ViewModels.BankAccounts;

public static class IbanMap
{
	private static List<BankModel> ListBanks = new();

	public static BankModel GetBankByName(string name)
	{
		var undefinedBank = new BankModel();
		undefinedBank.Name = "Unknown";
		undefinedBank.Id = -1;
		// An empty list yields a placeholder bank with Id -1. Otherwise First throws when no name
		// matches.
		if (ListBanks.Count == 0) return undefinedBank;
        return ListBanks.First(el => string.Equals(el.Name.ToLower(), name.ToLower()));
	}

	public static void SetBankList(List<BankModel> banks)
	{
		// The list is cleared before copying, so it holds only the banks from the last call.
		ListBanks.Clear();
		ListBanks.AddRange(banks);
	}

    public static Dictionary<string, string> BankCodeMapping = new Dictionary<string, string>
		{
			{"ML", "MICB"},
			{"AG", "MAIB"},
			{"VI", "VICB" },
			{"PSMold", "PostaMoldovei" },
			{"PN", "PayNet" },
			{"AGCard", "MAIB_Card" },
			{"MO", "OTP Bank" },
			{"FT", "FCB"},
			{"EN", "EnergBank"},
			{"EC", "ECB"},
			{"CM", "ComertBank"},
			{"EX", "Eximbank" },
			{"PM", "Paymaster"},
			{"AR", "BPay"},
			{"PR", "ProcreditBank"},
			{"RN", "BCR"}
		};
}
