// The vSphere API data objects (vim25) that the CRVM exporter reads, with the members of the VMware SDK's
// generated client classes. The stand-in vCenter (VimService.cs) fills them from its inventory file.
using System;

namespace VimApi
{
    public class ManagedObjectReference
    {
        public string type { get; set; }
        public string Value { get; set; }
    }

    public class ServiceContent
    {
        public ManagedObjectReference rootFolder { get; set; }
        public ManagedObjectReference propertyCollector { get; set; }
        public ManagedObjectReference authorizationManager { get; set; }
        public ManagedObjectReference eventManager { get; set; }
    }

    public class DynamicProperty
    {
        public string name { get; set; }
        public object val { get; set; }
    }

    public class PropertySpec
    {
        public string type { get; set; }
        public bool all { get; set; }
        public bool allSpecified { get; set; }
        public string[] pathSet { get; set; }
    }

    public class ObjectSpec
    {
        public ManagedObjectReference obj { get; set; }
        public bool skip { get; set; }
    }

    public class PropertyFilterSpec
    {
        public PropertySpec[] propSet { get; set; }
        public ObjectSpec[] objectSet { get; set; }
    }

    public class ObjectContent
    {
        public ManagedObjectReference obj { get; set; }
        public DynamicProperty[] propSet { get; set; }
    }

    public class Description
    {
        public string label { get; set; }
        public string summary { get; set; }
    }

    public class OptionValue
    {
        public string key { get; set; }
        public object value { get; set; }
    }

    public class Permission
    {
        public ManagedObjectReference entity { get; set; }
        public string principal { get; set; }
        public bool group { get; set; }
        public int roleId { get; set; }
        public bool propagate { get; set; }
    }

    public class AuthorizationRole
    {
        public int roleId { get; set; }
        public bool system { get; set; }
        public string name { get; set; }
        public string[] privilege { get; set; }
    }

    public class DatastoreInfo
    {
        public string name { get; set; }
        public string url { get; set; }
        public long freeSpace { get; set; }
    }

    public class VirtualMachineConfigInfo
    {
        public string name { get; set; }
        public string guestFullName { get; set; }
        public bool template { get; set; }
        public string annotation { get; set; }
        public VirtualHardware hardware { get; set; }
        public OptionValue[] extraConfig { get; set; }
    }

    public class VirtualHardware
    {
        public int numCPU { get; set; }
        public int memoryMB { get; set; }
        public VirtualDevice[] device { get; set; }
    }

    public class VirtualDevice
    {
        public int key { get; set; }
        public Description deviceInfo { get; set; }
    }

    public class VirtualDisk : VirtualDevice
    {
        public long capacityInKB { get; set; }
    }

    public class VirtualEthernetCard : VirtualDevice
    {
        public string macAddress { get; set; }
    }

    public class VirtualE1000 : VirtualEthernetCard
    {
    }

    public class VirtualController : VirtualDevice
    {
        public int busNumber { get; set; }
    }

    public class VirtualSCSIController : VirtualController
    {
    }

    public class VirtualBusLogicController : VirtualSCSIController
    {
    }

    public class VirtualLsiLogicController : VirtualSCSIController
    {
    }

    public class VirtualMachineSnapshotInfo
    {
        public ManagedObjectReference currentSnapshot { get; set; }
        public VirtualMachineSnapshotTree[] rootSnapshotList { get; set; }
    }

    public class VirtualMachineSnapshotTree
    {
        public ManagedObjectReference snapshot { get; set; }
        public string name { get; set; }
        public string description { get; set; }
        public DateTime createTime { get; set; }
        public VirtualMachineSnapshotTree[] childSnapshotList { get; set; }
    }

    public class EventFilterSpec
    {
        public EventFilterSpecByTime time { get; set; }
    }

    public class EventFilterSpecByTime
    {
        public DateTime beginTime { get; set; }
        public bool beginTimeSpecified { get; set; }
    }

    public class EntityEventArgument
    {
        public string name { get; set; }
    }

    public class DatacenterEventArgument : EntityEventArgument
    {
        public ManagedObjectReference datacenter { get; set; }
    }

    public class HostEventArgument : EntityEventArgument
    {
        public ManagedObjectReference host { get; set; }
    }

    public class VmEventArgument : EntityEventArgument
    {
        public ManagedObjectReference vm { get; set; }
    }

    public class Event
    {
        public int key { get; set; }
        public int chainId { get; set; }
        public DateTime createdTime { get; set; }
        public string userName { get; set; }
        public DatacenterEventArgument datacenter { get; set; }
        public HostEventArgument host { get; set; }
        public VmEventArgument vm { get; set; }
        public string fullFormattedMessage { get; set; }
    }

    public class VmCreatedEvent : Event
    {
    }

    public class VmPoweredOnEvent : Event
    {
    }

    public class VmReconfiguredEvent : Event
    {
    }

    public class UserLoginSessionEvent : Event
    {
    }
}
