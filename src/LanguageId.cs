/// <summary>
/// Language identifiers, written as short lowercase codes.
/// </summary>
public enum LanguageId
{
	en,
	fr,
	it,
	de,
	es,
	jp,
	ru,
	id,
	th,
	pt,
	kp,
	cn,
	kl
}
