// Stands in for the ArabicSupport text-shaping plugin: the scripts only import its namespace.
namespace ArabicSupport
{
	class ArabicFixer
	{
	}
}
