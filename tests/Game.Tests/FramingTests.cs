/*
 * Checks that SocketPackageProcess cuts received bytes into whole packages: a package split across
 * reads, several packages in one read, a length field larger than the receive buffer, and bytes
 * made by its own send encoding.
 */
using System;
using System.Linq;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Test parallelization is turned off for the whole assembly because tests share static state such
/// as GameConsole.Out.
/// </summary>
public class FramingTests
{
    static byte[] Frame(uint protocol, params byte[] payload)
    {
        // A frame is a 4-byte length that counts the header as well as the payload, then the
        // 4-byte protocol, then the payload, in machine byte order; a 5-byte payload gets the
        // length s_nPackageHeadLength + 5.
        return BitConverter.GetBytes(SocketPackageProcess.s_nPackageHeadLength + (uint)payload.Length).Concat(BitConverter.GetBytes(protocol)).Concat(payload).ToArray();
    }

    [Fact]
    public void OnePackageSplitOverTwoReadsComesOutWhole()
    {
        SocketPackageProcess process = new SocketPackageProcess();
        byte[] bytes = Frame((uint)PROTOCOL.SC_RETURN_INFO, 1, 2, 3, 4, 5);

        // Six bytes end inside the header, so nothing comes out; the same instance keeps them and
        // completes the package on the next call.
        Assert.Empty(process.ProcessBytesToPackage(bytes, 0, 6));
        SocketPackage[] packages = process.ProcessBytesToPackage(bytes, 6, bytes.Length - 6);

        Assert.Single(packages);
        Assert.Equal((uint)PROTOCOL.SC_RETURN_INFO, packages[0].Protocol);
        Assert.Equal(new byte[] { 1, 2, 3, 4, 5 }, packages[0].Data);

        // the header alone, then a payload shorter than a header
        byte[] small = Frame((uint)PROTOCOL.SC_LOGIN, 7, 8, 9);
        int head = (int)SocketPackageProcess.s_nPackageHeadLength;
        // A whole header with none of its payload still gives nothing until the 3 payload bytes
        // arrive.
        Assert.Empty(process.ProcessBytesToPackage(small, 0, head));
        Assert.Equal(new byte[] { 7, 8, 9 }, process.ProcessBytesToPackage(small, head, 3).Single().Data);
    }

    [Fact]
    public void TwoPackagesInOneReadComeOutInOrder()
    {
        SocketPackageProcess process = new SocketPackageProcess();
        byte[] bytes = Frame((uint)PROTOCOL.SC_HEARTBEAT).Concat(Frame((uint)PROTOCOL.SC_LOGIN, 9)).ToArray();

        SocketPackage[] packages = process.ProcessBytesToPackage(bytes, 0, bytes.Length);

        Assert.Equal(new[] { (uint)PROTOCOL.SC_HEARTBEAT, (uint)PROTOCOL.SC_LOGIN }, packages.Select(p => p.Protocol).ToArray());
        // A package with an empty payload comes out with Data null, not an empty array.
        Assert.Null(packages[0].Data);
        Assert.Equal(new byte[] { 9 }, packages[1].Data);
    }

    [Fact]
    public void AHeaderPastTheReceiveBufferGivesNoPackageAndAnError()
    {
        SocketPackageProcess process = new SocketPackageProcess();
        // The length field is one more than the receive buffer size, followed by 16 bytes; the
        // error is written to GameConsole.Out, which is redirected to a StringWriter so the
        // message can be checked.
        byte[] bad = BitConverter.GetBytes(SocketClient.s_nRecvBufferSize + 1).Concat(BitConverter.GetBytes((uint)PROTOCOL.SC_LOGIN)).Concat(new byte[16]).ToArray();
        System.IO.StringWriter log = new System.IO.StringWriter();
        UnityEngine.StandIn.GameConsole.Out = log;

        Assert.Empty(process.ProcessBytesToPackage(bad, 0, bad.Length));
        Assert.Contains("total size > receive buffer size", log.ToString());
    }

    [Fact]
    public void APackageMadeForSendingReadsBack()
    {
        SocketPackageProcess process = new SocketPackageProcess();
        // The payload goes through ProcessPackageToBytes and back, so both directions must agree
        // on the header layout.
        byte[] bytes = process.ProcessPackageToBytes(new SocketPackage { Protocol = (uint)PROTOCOL.CS_LOGIN, Data = new byte[] { 3, 0, 97, 98, 99 } });

        SocketPackage[] packages = process.ProcessBytesToPackage(bytes, 0, bytes.Length);

        Assert.Equal((uint)PROTOCOL.CS_LOGIN, packages[0].Protocol);
        Assert.Equal(new byte[] { 3, 0, 97, 98, 99 }, packages[0].Data);
    }
}
