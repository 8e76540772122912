using Common;
