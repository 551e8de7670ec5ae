/*
 * Tests the MWallet contract library's helpers against a four-card in-memory queryable: RSA
 * signing and checking, paging, min/max and contains filters driven by the properties of a search
 * request, ordering by a requested field and direction, date predicates counted back from now, URL
 * encoding, and coded exceptions. The search request classes derive from BaseSearchRequestModel.
 * The tests expect the helpers to find the card fields they work on from the request's property
 * names, for example PriceMin and PriceMax for Price. Each test only reads the shared cards.
 */
using MWallet.Contract.Attributes;
using MWallet.Contract.Encryption;
using MWallet.Contract.Enums;
using MWallet.Contract.Exceptions;
using MWallet.Contract.Extensions.Pagination;
using MWallet.Contract.Extensions.Predicates;
using MWallet.Contract.Extensions.StringExtensions;
using MWallet.Contract.Models.Pagination;
using Xunit;

namespace ZALREVIA.Tests.MWalletContract;

public class ContractTests
{
    /// <summary>
    /// Three of the cards leave Type at its default; only Gamma sets it.
    /// </summary>
    public class Card
    {
        public string Name { get; set; }
        public int Price { get; set; }
        public AttributeTypeEnum Type { get; set; }
    }

    /// <summary>
    /// PriceMin and PriceMax feed FilterMinMax, the [FilteredProperty] members feed FilterContains,
    /// and MissingMin names no card field at all.
    /// </summary>
    public class CardSearch : BaseSearchRequestModel
    {
        public int? PriceMin { get; set; }
        public int? PriceMax { get; set; }
        [FilteredProperty] public string NameContains { get; set; }
        [FilteredProperty] public AttributeTypeEnum? TypeContains { get; set; }
        public string MissingMin { get; set; }
    }

    /// <summary>
    /// WeightMax names no card field, and FilterMinMax is expected to refuse it.
    /// </summary>
    public class BadSearch : BaseSearchRequestModel
    {
        public int? WeightMax { get; set; }
    }

    /// <summary>
    /// The prices rise 10, 25, 40, 55 in list order, and the last card's Name is null.
    /// </summary>
    static readonly IQueryable<Card> Cards = new[]
    {
        new Card { Name = "Alpha", Price = 10 }, new Card { Name = "Beta", Price = 25 },
        new Card { Name = "Gamma", Price = 40, Type = AttributeTypeEnum.Image }, new Card { Name = null, Price = 55 },
    }.AsQueryable();

    /// <summary>
    /// string.Join writes a null Name as an empty string, so the null card shows up as an empty
    /// slot, as in "Alpha,Beta,Gamma,".
    /// </summary>
    static string Names(IQueryable<Card> query) => string.Join(",", query.Select(c => c.Name));

    [Fact]
    public void SignatureVerifiesOnlyItsOwnText()
    {
        var (privateKey, publicKey) = RsaEncryptor.GetRsaKeys();
        var signature = RsaEncryptor.SignData("héllo", privateKey);

        Assert.True(RsaEncryptor.VerifyData(publicKey, "héllo", signature));
        // Changing one character of the text is enough for the check to fail.
        Assert.False(RsaEncryptor.VerifyData(publicKey, "hüllo", signature));
        // A signature that is not base64 throws FormatException instead of returning false.
        Assert.Throws<FormatException>(() => RsaEncryptor.VerifyData(publicKey, "héllo", "not base64!"));
        using var rsa = new System.Security.Cryptography.RSACryptoServiceProvider();
        // The public key is a base64 CSP blob, so it is imported this way before its size is
        // checked.
        rsa.ImportCspBlob(Convert.FromBase64String(publicKey));
        Assert.True(rsa.KeySize >= 2048);
    }

    [Fact]
    public void PaginateSkipsThenTakes()
    {
        // Start 1 skips Alpha and Limit 2 keeps the next two cards.
        Assert.Equal("Beta,Gamma", Names(Cards.Paginate(new CardSearch { Start = 1, Limit = 2 })));
        Assert.Equal(4, Cards.Paginate(new CardSearch()).Count());
        // A null request throws, with the library's own error id spelling.
        var error = Assert.Throws<BadArgumentException>(() => Cards.Paginate(null));
        Assert.Equal("incorectPagination", error.ErrorId);
    }

    [Fact]
    public void FilterMinMaxKeepsTheInclusiveRange()
    {
        // Both bounds are inclusive: Beta at 25 and Gamma at 40 stay, while 10 and 55 are dropped.
        Assert.Equal("Beta,Gamma", Names(Cards.FilterMinMax(new CardSearch { PriceMin = 25, PriceMax = 40 })));
        // A string-typed Min that names no card field leaves all four cards. A numeric Max on a
        // missing field, in the next assert, throws instead.
        Assert.Equal(4, Cards.FilterMinMax(new CardSearch { MissingMin = "x" }).Count());
        Assert.Equal("incorectFilterMinMax",
            Assert.Throws<BadArgumentException>(() => Cards.FilterMinMax(new BadSearch { WeightMax = 1 })).ErrorId);
    }

    [Fact]
    public void FilterContainsMatchesTextIgnoringCase()
    {
        // The spaces are trimmed and case is ignored, and the null-named card is skipped without
        // an error.
        Assert.Equal("Alpha", Names(Cards.FilterContains(new CardSearch { NameContains = " ALPH " })));
        Assert.Equal(4, Cards.FilterContains(new CardSearch()).Count());
        // An enum filter keeps only the card whose Type equals it.
        Assert.Equal("Gamma", Names(Cards.FilterContains(new CardSearch { TypeContains = AttributeTypeEnum.Image })));
    }

    [Fact]
    public void OrderByFollowsTheRequestedDirection()
    {
        // "PRICE" matches Price despite its case, so ascending order gives 10, 25, 40, 55 and the
        // null-named card comes last.
        Assert.Equal("Alpha,Beta,Gamma,", Names(Cards.OrderBy(new CardSearch { SortBy = "PRICE", SortType = "asc" }, "Name")));
        // "DESC" is read regardless of case, which puts the null-named 55 card first.
        Assert.Equal(",Gamma,Beta,Alpha",
            Names(Cards.OrderBy(new CardSearch { SortBy = "price", SortType = "DESC" }, "Name", OrderTypeEnum.OrderBy)));
        // An unknown SortBy falls back to the field named in the second argument, and an unknown
        // SortType sorts ascending.
        Assert.Equal("Alpha,Beta,Gamma,",
            Names(Cards.OrderBy(new CardSearch { SortBy = "nothing", SortType = "other" }, "Price", OrderTypeEnum.OrderBy)));
    }

    [Fact]
    public void DynamicPredicatesCountBackFromNow()
    {
        Assert.True("months".IsDynamic());
        // The check is case-sensitive, so "Days" is not dynamic while "days" is used below.
        Assert.False("Days".IsDynamic());
        var tenDaysAgo = DateTimeOffset.UtcNow.AddDays(-10).ToUnixTimeSeconds();
        // The five-second window absorbs the time that passes between the two UtcNow reads.
        Assert.InRange("days".GetDynamicPredicateReferenceValue(10), tenDaysAgo - 5, tenDaysAgo + 5);
        // Assert.Throws needs the exact type, so an unsupported unit must throw a plain Exception.
        Assert.Throws<Exception>(() => "weeks".GetDynamicPredicateReferenceValue(1));
    }

    [Fact]
    public void UrlEncodingRoundTrips()
    {
        // Form encoding is used: the space becomes "+" and "&" becomes "%26".
        Assert.Equal("a+b%26c", "a b&c".UrlEncode());
        Assert.Equal("a b&c", "a+b%26c".UrlDecode());
    }

    [Fact]
    public void CodedErrorsCarryIdAndDescription()
    {
        var error = new EntityNotFoundException(typeof(Card), Guid.Empty, "cardNotFound");
        Assert.Equal("cardNotFound", error.ErrorId);
        // The Description is built from the type's short name and the id.
        Assert.Equal($"Card with Id '{Guid.Empty}' not found", error.Description);
        // When no error id is given, the ErrorId falls back to "unknownError" and the Message to
        // "<type> not found".
        Assert.Equal("unknownError", new EntityNotFoundException(typeof(Card)).ErrorId);
        Assert.Equal("Card not found", new EntityNotFoundException(typeof(Card)).Message);
    }
}
