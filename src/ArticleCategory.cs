/// <summary>
/// Lists the article categories, with None as the zero default.
/// </summary>
public enum ArticleCategory
{
	None,
	RightToUse,
	Charges,
	Ticket
}
