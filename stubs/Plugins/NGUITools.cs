public class NGUITools {}
