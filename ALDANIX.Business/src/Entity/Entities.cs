using ALDANIX.Business.Enums;
using Newtonsoft.Json;

namespace ALDANIX.Business.Entity
{                               
}
namespace ALDANIX.Business.Entity.Vermont
{
}
