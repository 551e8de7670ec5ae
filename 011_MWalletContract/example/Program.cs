// Example of the contract library: each of its jobs on data made here, with the result printed.
using MWallet.Contract.Attributes;
using MWallet.Contract.Encryption;
using MWallet.Contract.Exceptions;
using MWallet.Contract.Extensions.Pagination;
using MWallet.Contract.Extensions.Predicates;
using MWallet.Contract.Extensions.StringExtensions;
using MWallet.Contract.Models.Pagination;

// Runs the contract library's helpers once each, on data built here, and prints one numbered line
// per result. An RSA key pair is made first, and the signature over one text is checked both
// against that text and against a changed one. An in-memory card list then goes through Paginate,
// FilterMinMax, FilterContains and OrderBy, each given a CardSearch. The last lines cover the
// dynamic-date helper, URL encoding and decoding, and two ways of building
// EntityNotFoundException. Only the signature check depends on earlier lines: it needs the key
// pair and the signature made just before it.
var (privateKey, publicKey) = RsaEncryptor.GetRsaKeys();
var signature = RsaEncryptor.SignData("héllo wallet", privateKey);
// The second check uses a text that differs in one letter, so the two printed values show whether
// the signature is tied to the exact text.
Console.WriteLine($"1. signature verifies: {RsaEncryptor.VerifyData(publicKey, "héllo wallet", signature)}, changed text verifies: {RsaEncryptor.VerifyData(publicKey, "hüllo wallet", signature)}");

var cards = new[]
{
    new Card { Name = "Alpha", Price = 10 }, new Card { Name = "Beta", Price = 25 },
    new Card { Name = "Gamma", Price = 40 }, new Card { Name = "alphabet", Price = 55 },
}.AsQueryable();
// Names runs the query and joins the names of the cards it returns, so each printed line shows
// which cards came back and in what order.
string Names(IQueryable<Card> query) => string.Join(", ", query.Select(c => c.Name));

Console.WriteLine($"2. page Start=1 Limit=2: {Names(cards.Paginate(new CardSearch { Start = 1, Limit = 2 }))}");
// Paginate with a null request is expected to throw BadArgumentException. Only that type is
// caught, so any other exception ends the program.
try { cards.Paginate(null); }
catch (BadArgumentException e) { Console.WriteLine($"   no request: {e.ErrorId} ({e.Description})"); }

Console.WriteLine($"3. PriceMin=20 PriceMax=50: {Names(cards.FilterMinMax(new CardSearch { PriceMin = 20, PriceMax = 50 }))}");
Console.WriteLine($"4. NameContains=ALPHA: {Names(cards.FilterContains(new CardSearch { NameContains = "ALPHA" }))}");
Console.WriteLine($"5. by price ASC: {Names(cards.OrderBy(new CardSearch { SortBy = "price", SortType = "ASC" }, "Name"))}; " +
    $"DESC: {Names(cards.OrderBy(new CardSearch { SortBy = "price", SortType = "DESC" }, "Name", MWallet.Contract.Enums.OrderTypeEnum.OrderBy))}");

// The helper's result is read as Unix seconds, so the printed date is whatever instant it returns
// for 18 of the unit "years".
Console.WriteLine($"6. \"years\" is dynamic: {"years".IsDynamic()}, \"weeks\": {"weeks".IsDynamic()}; 18 years ago: " +
    DateTimeOffset.FromUnixTimeSeconds("years".GetDynamicPredicateReferenceValue(18)).ToString("yyyy-MM-dd"));

var encoded = "a b&c=ă".UrlEncode();
Console.WriteLine($"7. encoded: {encoded}, decoded: {encoded.UrlDecode()}");

var notFound = new EntityNotFoundException(typeof(Card), "Name", "Delta", "cardNotFound");
Console.WriteLine($"8. {notFound.ErrorId}: {notFound.Message}; {new EntityNotFoundException(typeof(Card)).ErrorId}: {new EntityNotFoundException(typeof(Card)).Description}");

class Card
{
    public string Name { get; set; }
    public int Price { get; set; }
}

/// <summary>
/// Extends the library's search request with two price bounds and a name filter. Of these, only
/// NameContains carries FilteredProperty.
/// </summary>
class CardSearch : BaseSearchRequestModel
{
    public int? PriceMin { get; set; }
    public int? PriceMax { get; set; }
    [FilteredProperty] public string NameContains { get; set; }
}
