// Fruit.cs imports this namespace; nothing of it is called.
namespace DotNet
{
}
