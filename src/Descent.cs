// Main.cs imports this namespace (using Descent;); it holds nothing.
namespace Descent
{
}
