/*
 * Client request that also carries the device type, the application assembly Version and a device
 * version string.
 */
using HomeBanking.Api.Models.Shared;
using System;

namespace HomeBanking.Api.Models.Client
{
    public class DeviceRequest : ClientRequest, IDeviceRequest
    {
        public DeviceType DeviceType { get; set; }

        public Version AssemblyVersion { get; set; }

        public string DeviceVersion { get; set; }

        public DeviceRequest()
        {
        }

        public DeviceRequest(ClientHeader header) : base(header)
        {
        }

        /// <summary>
        /// Chains through the header-only constructor so the header is applied before the three
        /// device fields are set.
        /// </summary>
        public DeviceRequest(ClientHeader header, DeviceType deviceType, Version assemblyVersion, string deviceVersion) : this(header)
        {
            DeviceType = deviceType;
            AssemblyVersion = assemblyVersion;
            DeviceVersion = deviceVersion;
        }
    }
}
