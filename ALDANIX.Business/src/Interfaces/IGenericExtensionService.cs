/*
 * An extension service is configured through Setup with core settings and a service provider, and
 * has a separate parameterless Start.
 */
using System;
using ALDANIX.Business.Settings;

namespace ALDANIX.Business.Interfaces
{
    public interface IGenericExtensionService
    {
        void Setup(CoreSettings settings, IServiceProvider services);
        void Start();
    }
}
