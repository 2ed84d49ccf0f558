/*
 * Defines parameterless exception types that each name one communication failure: unexpected or
 * duplicated commands and responses, a missing or late reply, a deadlock, a broken connection and
 * a bad checksum. None carries a message or data, so callers tell the failures apart only by the
 * caught type.
 */
using System;

namespace DdmCommon.Exceptions
{
    public class UnexpectedCommand : Exception
    {
        public UnexpectedCommand()
        {
        }
    }

    public class DuplicatedCommand : Exception
    {
        public DuplicatedCommand()
        {
        }
    }

    public class UnexpectedResponse : Exception
    {
        public UnexpectedResponse()
        {
        }
    }

    public class DuplicateResponse : Exception
    {
        public DuplicateResponse()
        {
        }
    }

    public class NoApiResponse : Exception
    {
        public NoApiResponse()
        {
        }
    }

    public class ApiResponseTimeout : Exception
    {
        public ApiResponseTimeout()
        {
        }
    }

    public class Deadlock : Exception
    {
        public Deadlock()
        {
        }
    }

    public class BrokenConnection : Exception
    {
        public BrokenConnection()
        {
        }
    }

    public class InvalidChecksum : Exception
    {
        public InvalidChecksum()
        {
        }
    }
}
