/*
 * Frames discovery commands for UDP. Encode prefixes the protobuf bytes with a 16-byte header:
 * three fixed 32-bit values followed by a 32-bit payload length. Decode checks that header and
 * parses the payload starting at offset 16. Decode also counts every call in a shared 60-second
 * window guarded by counter_lock; past 2500 calls it throws UDPFloodException, the only exception
 * it lets escape. Any other failure is logged and turns into a null result, which callers treat as
 * "drop this datagram".
 */
using System;
using System.IO;
using Google.Protobuf;
using App.Cluster;
using Resources;
using VelbeBex.Common;
using VelbeBex.Common.Proto;
using static VelbeBex.Common.SKvmException;

// ReSharper disable InconsistentNaming

namespace App.Connection
{
    /// Helper class for converting between protobuf message and native c# classe.
    internal class DiscoveryCodec
    {
        /// flood detect
        private static uint counter_exception = 0;

        /// <summary>
        /// Start of the current counting window; it is reset together with counter_exception.
        /// </summary>
        private static DateTime last_udp_handle_time = DateTime.Now;

        private static readonly object counter_lock = new object();

        private DiscoveryCodec()
        {
        }

        /// <summary>
        /// deserialise a BaseDiscoveryCommand structure
        /// </summary>
        /// <param name="b"></param>
        /// <returns></returns>
        public static BaseDiscoveryCommand Decode(byte[] b)
        {
            try
            {
                lock (counter_lock)
                {
                    // The window restarts only when a call arrives more than 60 seconds after the
                    // last reset, so the counter measures calls per window, not a sliding rate.
                    if (DateTime.Now - last_udp_handle_time > new TimeSpan(0, 0, 60))
                    {
                        counter_exception = 0;
                        last_udp_handle_time = DateTime.Now;
                    }

                    // Every call counts, valid or not, including packets rejected below for being
                    // too short.
                    counter_exception++;

                    // Example: the 2501st call inside one window raises the counter to 2501, which
                    // exceeds 2500, so the counter is reset and that call throws.
                    if (counter_exception > 2500)
                    {
                        Logger.LogError($"{StringResources.GetString568()}{2500}{StringResources.GetString569()}{last_udp_handle_time}");
                        counter_exception = 0;
                        last_udp_handle_time = DateTime.Now;
                        throw new UDPFloodException();
                    }
                }

                // Fewer than 16 bytes cannot hold the header, and the length read at offset 12
                // would run past the end of the array.
                if (b.Length < 16)
                {
                    Logger.LogError($"{StringResources.GetString570()}{b.Length}");
                    return null;
                }

                // 验证协议标头
                if (!HasValidHeader(b)) throw new BadProtocolException();

                // 获取消息长度
                var length = BitConverter.ToInt32(b, 12);

                // 解析消息体：从第16字节开始，长度为 length
                var protobufMessage =
                    BaseDiscoveryCommand.Parser.ParseFrom(b, 16, length);
                return protobufMessage;
            }
            catch (BadProtocolException ex)
            {
                // 捕获自定义异常并记录
                Logger.LogError(ex, StringResources.GetString571());
            }
            catch (UDPFloodException)
            {
                // Rethrown so that a flood reaches the listener instead of being swallowed by the
                // general catch below.
                throw new UDPFloodException();
            }
            catch (Exception ex)
            {
                // 捕获所有其他异常
                Logger.LogError(ex, StringResources.GetString571());
            }

            // Reached after a logged BadProtocolException or any other error, for example a length
            // field larger than the bytes actually received, which makes ParseFrom fail.
            return null; // 异常时返回null
        }

        // 验证协议标头
        private static bool HasValidHeader(byte[] b)
        {
            // The three values must equal the constants Encode writes; the length field is not
            // validated here.
            var velbeBexMagicNumber = BitConverter.ToUInt32(b, 0); // VelbeBex Magic Number
            var packetgramGuid = BitConverter.ToUInt32(b, 4); // VelbeBex Guid
            var protocolFlag = BitConverter.ToUInt32(b, 8); // 协议标志
            return velbeBexMagicNumber == 1684474571u &&
                   packetgramGuid == 3216857538u &&
                   protocolFlag == 3546465441u;
        }

        /// <summary>
        /// serialise a BaseDiscoveryCommand structure
        /// </summary>
        /// <param name="b"></param>
        /// <returns></returns>
        public static byte[] Encode(BaseDiscoveryCommand b)
        {
            // A null command yields null, and Broadcast returns without sending when given null
            // data.
            if (b == null)
                return null;
            // BinaryWriter writes each value little-endian: bytes 0 to 11 hold the constants and
            // bytes 12 to 15 the length, which Decode reads back with BitConverter. For example, a
            // 20-byte payload gives a 36-byte frame.
            using var stream = new MemoryStream(4096);
            using var writer = new BinaryWriter(stream);
            var responseBytes = b.ToByteArray();
            writer.Write(1684474571u);
            writer.Write(3216857538u);
            writer.Write(3546465441u);
            writer.Write(responseBytes.Length);
            writer.Write(responseBytes);
            return stream.ToArray();
        }
    }
}
