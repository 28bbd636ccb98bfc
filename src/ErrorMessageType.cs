public enum ErrorMessageType { error, warning, info }
