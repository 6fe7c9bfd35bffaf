// In the order of the parts panel category scroll views; the names are the categories of the parts data.
public enum PartCategories
{
	Big_Wings,
	Small_Wings,
	Stabilizers,
	Boosts
}
