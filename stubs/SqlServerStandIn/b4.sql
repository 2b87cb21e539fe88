-- B4 database: the table that the default B4 insert and select of the configuration window use (stand-in schema).
CREATE TABLE b4EDI (
    WFIn BIT,
    WFInTime DATETIME,
    ReferenceKey NVARCHAR(35),
    SenderID NVARCHAR(35),
    ReceiverID NVARCHAR(35),
    MsgType NVARCHAR(10),
    ControlKey NVARCHAR(35)
);
