namespace l { public class ProfileLoader { } }
