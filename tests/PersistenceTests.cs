/*
 * Tests two persistence layers over PlayerPrefs. One is a manager that encrypts each value as it
 * writes it under a salt. The other is a buffered manager that keeps values in memory until Save
 * and passes keys and values through a post-processor on the way out. Each assertion then reads
 * PlayerPrefs directly to see what was actually stored. The constructor resets the save before
 * each test, so no key from one test reaches another.
 */
using peldador.Utils.Persistence;
using peldador.Utils.Security;
using UnityEngine;
using Xunit;
using Assert = Xunit.Assert;

namespace Tests
{
    /// <summary>The safe and buffered persistence managers over PlayerPrefs, with a test's own key.</summary>
    public class PersistenceTests
    {
        /// <summary>
        /// One processor is shared by every test, so the assertions can decrypt stored text or
        /// re-encrypt a key to find exactly what a manager wrote.
        /// </summary>
        private static readonly SymmetricCryptoProcessor Crypto = new SymmetricCryptoProcessor("test-key-0123456789-abcdefghijkl", "test-vector-0123");

        public PersistenceTests() => World.UseFreshSave();

        [Fact]
        public void SafeManagerRoundTripsAndRefusesAWrongSaltOrABrokenValue()
        {
            var file = new DefaultUnityPersistenceFileInterface();
            var safe = new SafePersistenceManager(file, Crypto, "salt");
            safe.SetInt32("Coins", 42);
            safe.SetFloat("Volume", 0.5f);
            safe.SetString("Name", "hero");
            Assert.Equal(42, safe.GetInt32("Coins", 0));
            Assert.Equal(0.5f, safe.GetFloat("Volume", 0f));
            Assert.Equal("hero", safe.GetString("Name", ""));
            Assert.Null(safe.GetString("Missing", null));
            // The stored string is not the plain number. Decrypted, it has four leading
            // characters, as many as the salt "salt" has, and dropping them leaves "42".
            Assert.NotEqual("42", PlayerPrefs.GetString("Coins"));
            Assert.Equal("42", Crypto.Decrypt(PlayerPrefs.GetString("Coins")).Substring(4));

            // A manager with another salt reads the same key but returns its default of 7. So does
            // the original manager once the stored text is no longer ciphertext.
            Assert.Equal(7, new SafePersistenceManager(file, Crypto, "other").GetInt32("Coins", 7));
            PlayerPrefs.SetString("Coins", "not a ciphertext");
            Assert.Equal(7, safe.GetInt32("Coins", 7));
        }

        [Fact]
        public void BufferedManagerWritesOnlyOnSaveThroughTheSafePostProcessor()
        {
            var buffered = new BufferedPersistenceManager(new DefaultUnityPersistenceFileInterface(), new SafePersistenceManagerPostProcessor(Crypto, true));
            buffered.SetInt32("Level", 3);
            Assert.Equal(3, buffered.GetInt32("Level", 0));
            // Before Save nothing reaches PlayerPrefs, not even under the encrypted key the
            // post-processor would use.
            Assert.False(PlayerPrefs.HasKey(Crypto.Encrypt("Level")));
            buffered.Save();
            // After Save the plain key is still absent, and the encrypted key holds the encrypted
            // value.
            Assert.False(PlayerPrefs.HasKey("Level"));
            Assert.Equal("3", Crypto.Decrypt(PlayerPrefs.GetString(Crypto.Encrypt("Level"))));

            // A second buffered manager over the same prefs reads the saved level back, so values
            // outlive the instance that wrote them.
            var reread = new BufferedPersistenceManager(new DefaultUnityPersistenceFileInterface(), new SafePersistenceManagerPostProcessor(Crypto, true));
            Assert.Equal(3, reread.GetInt32("Level", 0));
            Assert.Equal("none", reread.GetString("Missing", "none"));
            Assert.Null(reread.GetString("Missing too", null));
            // A value only read is forgotten with the rest when everything is deleted.
            reread.DeleteAll();
            Assert.False(reread.HasKey("Level"));
            Assert.Equal(0, reread.GetInt32("Level", 0));
        }
    }
}
