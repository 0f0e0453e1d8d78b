// Stand-in for the Fensanix.Sbo.Garratec add-on assemblies: only what Program.cs names.
namespace Fensanix.Sbo.Garratec.Data.BusinessObjects
{
}

namespace Fensanix.Sbo.Garratec.Data.Providers
{
}

namespace Fensanix.Sbo.Garratec.Saddleback
{
    public class SboCommands
    {
    }
}
